/// <summary>
/// Chains three waited lines, alternating speakers from GetPortrait slots 1, 2 and 1; the first and
/// last texts embed a newline that splits a bracketed direction from the spoken line.
/// </summary>
public class Dialog_02_04 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();

        root = AddConversationAndWaitingInstruction(root, GetPortrait(1), "(念咒語的聲音)\nNire mundua etorri, Lagnoras. Mundu hori purifikatu behar da!", 0);
        root = AddConversationAndWaitingInstruction(root, GetPortrait(2), "糟了，被這小子被發現了，快殺了他！", 0);
        root = AddConversationAndWaitingInstruction(root, GetPortrait(1), "(念咒語的聲音)\nMesedez me boterea pertsona zikin hau kentzeko.", 0);
    }
}
