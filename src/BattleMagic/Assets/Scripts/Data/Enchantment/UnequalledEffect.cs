/// <summary>
/// An effect that, once on a target, sets every damage life loss reported for that target to zero
/// and records the effect's source as the affecter. Registering and unregistering both pass the
/// attached target, so each attachment listens only to its own target.
/// </summary>
public class UnequalledEffect : Effect
{
	public UnequalledEffect(BattleObject source) : base(source){
	}
	
	protected override void EffectOnImpl (BattleObject attachedTarget){
		EventHandler eventHandler = new EventHandler (CheckDamage);
		GetHandler().RegisterEvent( BattleEventType.BE_PreLifeChange, this, eventHandler, attachedTarget);
	}
	
	protected override void EffectOffImpl (BattleObject attachedTarget){
		GetHandler().UnregisterEvent ( BattleEventType.BE_PreLifeChange, this, attachedTarget);
	}
	
	private Response CheckDamage( BattleObject invoker, BattleEventDesc eventDesc, System.Object data )
	{
		BattleEventDesc_LifeChange desc = eventDesc as BattleEventDesc_LifeChange;
		if(desc != null && Macro.IsNumericType( desc.m_type, NumericType.NT_Damage ) && desc.m_currAmount < 0.0f)
		{
			desc.m_currAmount = 0;
			eventDesc.AddAffecter( m_source, Response.R_OK );
		}
		
		return Response.R_OK;
	}
}
