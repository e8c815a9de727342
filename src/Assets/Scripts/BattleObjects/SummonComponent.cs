/*
 * Card component that summons its card for a stored caster when attached, then confines it. A move
 * to any place other than ground, parallel or void sends the card to the void instead and reports
 * the move as interrupted. Detaching drops the stored caster and source.
 */
using UnityEngine;

public class SummonComponent : CardComponent {

    public SummonComponent(Caster caster, BattleObject source) {
        m_caster = caster;
        m_source = source;
    }

    public Caster m_caster { get; private set; }
    public BattleObject m_source { get; private set; }

    protected override void OnAttachToTarget(Card target) {
        target.Summon(m_caster, m_source, -1, true);
    }

    protected override void OnDetachFromTarget(Card target) {
        m_caster = null;
        m_source = null;
    }

    protected override Response OnPlaceTo(Place newPlace, PlaceMethod method, int param) {
        if (newPlace.m_placeID != BattlePlace.BP_Ground &&
            newPlace.m_placeID != BattlePlace.BP_Parallel &&
            newPlace.m_placeID != BattlePlace.BP_Void) {
            m_target.PlaceVoid();
            return Response.R_INTERRUPTTED;
        }
        return Response.R_OK;
    }
}
