/*
 * Lays out battle cards in a row on this object, tweens each into its slot, holds them for a
 * second, then returns them to their former parents. ShowCards stores each card's old parent in
 * m_cardPacksMap. OnObjectToTarget moves each arriving card to m_shownPacks and starts WaitAndEnd
 * once the map is empty. WaitAndEnd restores the parents, runs the callback and unlocks the battle
 * input that ShowCards locked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleCardViewer : MonoBehaviour {
    // Instance

    private VoidDelegate m_onFinish;
    private bool m_showing;

    private class Pack {
        public Sprite_Card m_cardScript;
        public Transform m_oldParent;
    }
    private Dictionary<GameObject, Pack> m_cardPacksMap = new Dictionary<GameObject, Pack>();
    private List<Pack> m_shownPacks = new List<Pack>();

    private float m_widthLimit = 1200;
    private float m_heightLimit = 400;
    private float m_elementWidth = 420; 
    private float m_elementHeight = 640;

    public void ShowCards(List<Card> cardList, VoidDelegate onFinish) {
        // A call made while cards are still shown is not queued: its callback runs at once and its
        // cards are not shown.
        if (m_showing) {
            if (onFinish != null)
                onFinish();
            return;
        }
        float elementsWidth = m_elementWidth * cardList.Count;
        float elementsHeight = m_elementHeight;
        // One scale fits all cards. With 3 cards, 1200/1260 ≈ 0.95 against 400/640 = 0.625 gives
        // 0.625; from 5 cards on width wins, e.g. 1200/2100 ≈ 0.57.
        float scale = Utils.Min(m_widthLimit / elementsWidth, m_heightLimit / elementsHeight);
        float elementSeg = m_widthLimit / cardList.Count;

        for (int i = 0; i < cardList.Count; ++i) {
            var card = cardList[i];
            var cardScript = BattleRoot.GetScript(card);
            if (cardScript != null) {
                // Add throws if the same card object appears twice in the list.
                m_cardPacksMap.Add(cardScript.gameObject, new Pack{
                    m_cardScript = cardScript,
                    m_oldParent = cardScript.transform.parent
                });

                cardScript.gameObject.SetActive(true);
                cardScript.transform.SetParent(this.transform, true);
                // Slots are centred on x = 0: with 3 cards the segment is 400 and x is -400, 0 and
                // 400.
                Vector3 pos = new Vector3(elementSeg*0.5f + elementSeg*i - m_widthLimit*0.5f, 0, -30);
                cardScript.SetSide(true);
                if (cardScript.m_card.GetProperty().m_type == CardType.CT_Trap) {
                    cardScript.SetTrap();
                }
                TTPosition.Begin(cardScript.gameObject, pos, 0.2f, OnObjectToTarget, false);
                TTRotation.Begin(cardScript.gameObject, Quaternion.identity, 0.2f, null, false);
                TTScale.Begin(cardScript.gameObject, scale, 0.2f, null, false);
            }
        }

        // Reached when the list is empty or no card had a script; the callback then runs
        // immediately and input is never locked.
        if (m_cardPacksMap.Count == 0) {
            if (onFinish != null)
                onFinish();
            return;
        }
      
        m_onFinish = onFinish;
        m_showing = true;

        BattleRoot.s_battleRoot.m_inputManager.Lock(true);
    }

    void OnObjectToTarget(GameObject go) {
        // Called by the position tween as each card lands; a card counts only while its key is
        // still in the map, so the end starts just once.
        if (m_cardPacksMap.ContainsKey(go)) {
            Pack oldPack = m_cardPacksMap[go];
            m_shownPacks.Add(oldPack);
            m_cardPacksMap.Remove(go);
            if (m_cardPacksMap.Count == 0) {
                StartCoroutine(WaitAndEnd());
            }
        }
    }

    System.Collections.IEnumerator WaitAndEnd() {
        yield return new WaitForSeconds(1);
        foreach (Pack pack in m_shownPacks) {
            pack.m_cardScript.transform.SetParent(pack.m_oldParent, true);
        }
        m_shownPacks.Clear();
        if (m_onFinish != null) {
            m_onFinish();
            m_onFinish = null;
        }
        BattleRoot.s_battleRoot.m_inputManager.Unlock(true);
        m_showing = false;
    }
}
