/*
 * Queues three lines in Start, alternating between the Portrait member and the portrait at index
 * 1; both Portrait lines pass the extra argument 1.
 */
using UnityEngine.UI;

public class Dialog_07_03 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        root = AddConversationAndWaitingInstruction(root, Portrait, "(正在擠取樹汁)", 1);
        root = AddConversationAndWaitingInstruction(root, GetPortrait(1), "吱~~吱吱！\n吱吱吱！！吱吱！");
        root = AddConversationAndWaitingInstruction(root, Portrait, "哎呀，被誤會在破壞神樹了。真糟糕...", 1);
    }

}
