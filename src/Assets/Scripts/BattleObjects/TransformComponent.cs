/*
 * While attached, keeps the cards it was made from in their owners' Parallel and lets the new card
 * stand on the battlefield. OnPlaceTo catches any move of the new card to a place other than
 * Ground, Parallel or Void. It sends the new card to Void and moves the stored cards to the
 * matching place of their owners instead.
 */
using UnityEngine;
using System.Collections.Generic;

// 變形: 原本的卡片 (constitute) 暫放於 Parallel, 由新卡片代替它們留在戰場上;
// 新卡片離開戰場時消失, 原本的卡片改去新卡片要去的場所。
public class TransformComponent : CardComponent {

    public TransformComponent(Caster caster, BattleObject source, List<Card> constitute) {
        m_caster = caster;
        m_source = source;
        m_constitute = constitute;
    }

    public Caster m_caster { get; private set; }
    public BattleObject m_source { get; private set; }
    public List<Card> m_constitute { get; private set; }

    protected override void OnAttachToTarget(Card target) {
        foreach (Card card in m_constitute) {
            if (card.GetPlace() != card.GetOwnerParallel()) {
                card.PlaceTo(card.GetOwnerParallel());
            }
        }
        target.Summon(m_caster, m_source, -1, false);
    }

    protected override void OnDetachFromTarget(Card target) {
        m_caster = null;
        m_source = null;
        m_constitute = null;
    }

    protected override Response OnPlaceTo(Place newPlace, PlaceMethod method, int param) {
        if (newPlace.m_placeID != BattlePlace.BP_Ground &&
            newPlace.m_placeID != BattlePlace.BP_Parallel &&
            newPlace.m_placeID != BattlePlace.BP_Void) {
            // The list is kept in a local because OnDetachFromTarget sets m_constitute to null if
            // the component is detached while PlaceVoid runs.
            List<Card> constitute = m_constitute;
            m_target.PlaceVoid();
            foreach (Card card in constitute) {
                if (card.GetPlace() == card.GetOwnerParallel()) {
                    card.PlaceTo(card.GetOwner().GetPlace(newPlace.m_placeID), method, param);
                }
            }
            return Response.R_INTERRUPTTED;
        }
        return Response.R_OK;
    }
}
