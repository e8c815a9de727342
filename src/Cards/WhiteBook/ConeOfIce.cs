/// <summary>
/// Sorcery whose attack gains 100 while its target has the freeze status; between OnBorn and
/// OnTerminate it listens for caster status changes and invalidates its UI status so the shown
/// attack follows the freeze.
/// </summary>
public class ConeOfIce : Sorcery
{
    public ConeOfIce()
    {
    }

    protected override void OnBorn()
    {
        base.OnBorn();
        EventHandler eventHandler = new EventHandler(CheckFreeze);
        GetHandler().RegisterEvent(BattleEventType.BE_Caster_AfterStatusChange, this, eventHandler);
    }

    protected override void OnTerminate()
    {
        base.OnTerminate();
        GetHandler().UnregisterEvent(BattleEventType.BE_Caster_AfterStatusChange, this);
    }

    private Response CheckFreeze(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        InvalidateUIStatus();
        return Response.R_OK;
    }

    public override float GetAttack()
    {
        float attack = base.GetAttack();
        if (GetTarget().CheckHasStatus(CasterStatus.CS_FREEZE))
            attack += 100;
        return attack;
    }
}
