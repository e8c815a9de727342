/*
 * Holds one public BoolDelegate field, m_onToggle, and has no behavior of its own.
 */
using UnityEngine;

public class TabNotifier : MonoBehaviour {
	public BoolDelegate m_onToggle;
}
