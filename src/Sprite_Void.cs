/*
 * Discard sink: an added card reports completion at once and its script is removed through
 * BattleRoot.RemoveScript, with no layout or removal handling.
 */
using UnityEngine;

public class Sprite_Void : Sprite_Place
{

    public override void OnAddChild(Sprite_Card childScript, GameObjectDelegate onFinish)
    {
        if (onFinish != null)
        {
            onFinish(childScript.gameObject);
        }

        BattleRoot.RemoveScript(childScript.m_card);
    }

    public override void BeforeRemoveChild(Sprite_Card childScript)
    {
    }

    public override void AfterRemoveChild()
    {
    }
}
