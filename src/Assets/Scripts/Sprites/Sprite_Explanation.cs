/*
 * Fills the scroll label with every explanation table value, each followed by a blank line.
 */
using UnityEngine;

public class Sprite_Explanation : MonoBehaviour
{
	void Start()
	{
		UILabel txt_info = transform.Find("Scroll/Text").GetComponent<UILabel>();
		txt_info.text = string.Empty;
		
		foreach (var temp in DB_Explanation.ExplanationTable)
		{
			txt_info.text += temp.Value + "\n\n";
		}
	}
}
