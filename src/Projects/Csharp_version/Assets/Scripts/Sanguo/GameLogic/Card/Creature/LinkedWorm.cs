/*
 * Creature that gains 20 attack for every card sharing its id on its caster's ground. It refreshes
 * those cards' displays whenever one activates or deactivates, so each shown bonus stays current.
 */
using UnityEngine;

public class LinkedWorm : Creature
{
    public LinkedWorm()
	{
	}

    protected override void OnActivated()
    {
        base.OnActivated();
        CheckGroundWorm();
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        CheckGroundWorm();
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        InvalidateUIStatus();
    }

    private void CheckGroundWorm()
    {
        foreach (Card card in GetCaster().m_ground.m_cards)
        {
            if (card.GetProperty().m_id == GetProperty().m_id)
            {
                card.InvalidateUIStatus();
            }
        }
    }

    public override float GetAttack()
    {
        float atk = base.GetAttack();
        if (m_activated)
        {
            foreach (Card card in GetCaster().m_ground.m_cards)
            {
                if (card.GetProperty().m_id == GetProperty().m_id)
                {
                    // Example: two cards with this id on the ground give an active worm +40, since
                    // the loop also matches this card if it lies there.
                    atk += 20;
                }
            }
        }
        return atk;
    }
}
