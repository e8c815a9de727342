using UnityEngine.UI;

/// <summary>
/// 第5章 X 遊牧者
/// </summary>
public class Dialog_05_05 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        // Three portrait indices speak in descending order; no battle step follows.
        root = AddConversationAndWaitingInstruction(root, GetPortrait(3), "吱吱吱...");
        root = AddConversationAndWaitingInstruction(root, GetPortrait(2), "滾開!", 1);
        root = AddConversationAndWaitingInstruction(root, GetPortrait(1), "吼～～～");
    }
}
