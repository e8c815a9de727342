// 戰鬥用委派 (Battle delegates: event handlers, modifier checks, battle end/destroy/recover callbacks)

// 邏輯事件 (logic handlers; their Responses are OR-ed together)
public delegate Response EventHandler(BattleObject invoker, BattleEventDesc eventDesc, object data);
// 表現事件 (UI handlers; they get the combined response)
public delegate void SilentEventHandler(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data);
public delegate void SilentEventDelegate(SilenctEventParam param);
public delegate void NonSilentEventDelegate(NonSilenctEventParam param);

public delegate bool ModifierCheck(BattleObject target, ModifierType type);

public delegate void BattleEndHandler(Team winner);
public delegate void BattleDestroyHandler();
public delegate void BattleFinishRecoveringHandler(int stepIndex);
