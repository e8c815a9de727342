/*
 * Ties one status icon to either a passive or an effect definition stored as an untyped object.
 * The getters cast m_field according to m_type to read the icon name, explanation text and
 * resource name. PASSIVE is an alias with the same value as CASTERPASSIVE, so both select the
 * PassiveField branch.
 */
using UnityEngine;

public class EffectMessageNode
{
	public enum NodeType { CASTERPASSIVE, EFFECT, PASSIVE = CASTERPASSIVE }
	
	public NodeType m_type;
	public BattleObject m_object; // EffectObject or AttackObject
	public object m_field;
	public short m_id;
	public int m_stack;
	public int m_turns;

	public string GetIconName()
	{
		switch (m_type)
		{
		case NodeType.CASTERPASSIVE:
			return ((PassiveField)m_field).m_name;
		case NodeType.EFFECT:
			return ((EffectField)m_field).m_showName;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// When m_object implements IMixStringUnit, its units are passed with the text to
	/// Functions.GetMixString. Otherwise the raw text is returned. An unmatched type keeps the
	/// placeholder message.
	/// </summary>
	public string GetIconExplain()
	{
		IMixStringUnit unit = m_object as IMixStringUnit;
		object[] params_ = (unit != null) ? unit.GetInsteadUnits() : null;

		string sexplain = " -EffectMessageNode- Type Missing ";
		switch (m_type)
		{
		case NodeType.CASTERPASSIVE:
			sexplain = ((PassiveField)m_field).m_explain;
			break;
		case NodeType.EFFECT:
			sexplain = ((EffectField)m_field).m_explain;
			break;
		}
		return (params_ == null) ? sexplain : Functions.GetMixString(sexplain, params_);
	}

	public string GetIconResource()
	{
		switch (m_type)
		{
		case NodeType.CASTERPASSIVE:
			return ((PassiveField)m_field).m_resourceName;
		case NodeType.EFFECT:
			return ((EffectField)m_field).m_resourceName;
		default:
			return string.Empty;
		}
	}
}
