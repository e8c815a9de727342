/*
 * Fills one stage-list entry from a StageData, once: name, extra description, element tags, energy
 * cost, enemy portrait and frame, a new-or-cleared badge, and a level label coloured by how far
 * the stage level is from the player's current character level. OnEnable re-applies the level
 * colour each time the entry is shown, so the colour follows the player's level. OnEnable does
 * nothing until SetStageData has run.
 */
using UnityEngine;

public class Sprite_StageNode : MonoBehaviour
{
	public StageData m_stageData { get; private set; }
	
	private void OnEnable()
	{
		if (m_stageData != null)
		{
			UILabel lvLabel = transform.Find("Level").GetComponent<UILabel>();
			int lv = m_stageData.m_level;
			int playerLv = MainGameRoot.s_playerData.CurrentCharacterIDData.Level;
			lvLabel.text = "Lv" + lv;
			// Three colour bands: more than 2 levels below the player, more than 2 above, or
			// within 2. With player level 10, Lv7 takes the first band, Lv13 the second, and Lv8
			// to Lv12 the third.
			if (lv < playerLv - 2)
			{
				lvLabel.color = new Color(0xAE / 255f, 0xFF / 255f, 0x53 / 255f);
			}
			else if (lv > playerLv + 2)
			{
				lvLabel.color = new Color(0xff / 255f, 0x54 / 255f, 0x54 / 255f);
			}
			else
			{
				lvLabel.color = new Color(0xff / 255f, 0xDB / 255f, 0x65 / 255f);
			}
		}
	}
	
	public void SetStageData(StageData stageData)
	{
		// Only the first StageData is applied.
		if (m_stageData != null)
		{
			return;
		}
		m_stageData = stageData;
		transform.Find("Description").GetComponent<UILabel>().text = stageData.m_name;
		transform.Find("AddDesc").GetComponent<UILabel>().text = stageData.m_additionalDesc;
		transform.Find("Elemental").GetComponent<UILabel>().text = GetStringFromElement(m_stageData.m_mainElement);
		transform.Find("Cost").GetComponent<UILabel>().text = stageData.GetEnergyCost().ToString();
		
		FixData firstEnemyData = m_stageData.GetFirstEnemyFixData();
		transform.Find("PortraitFrame").GetComponent<UISprite>().spriteName = GetPortraitFrame(stageData.m_enemyType);
		// A stage with no fixed first enemy shows the Unknown portrait.
		transform.Find("Portrait").GetComponent<UISprite>().spriteName = ((firstEnemyData == null) ? "Unknown" : firstEnemyData.m_portrait);
		transform.Find("New").GetComponent<UISprite>().spriteName = stageData.IsNew(MainGameRoot.s_playerData) ? "New" : "Clear";
		
		UILabel lvLabel = transform.Find("Level").GetComponent<UILabel>();
		int lv = stageData.m_level;
		int playerLv = MainGameRoot.s_playerData.CurrentCharacterIDData.Level;
		lvLabel.text = "Lv" + lv;
		if (lv < playerLv - 2)
		{
			lvLabel.color = new Color(0xAE / 255f, 0xFF / 255f, 0x53 / 255f);
		}
		else if (lv > playerLv + 2)
		{
			lvLabel.color = new Color(0xff / 255f, 0x54 / 255f, 0x54 / 255f);
		}
		else
		{
			lvLabel.color = new Color(0xff / 255f, 0xDB / 255f, 0x65 / 255f);
		}
	}
	
	public string GetPortraitFrame(StageData.EnemyType type)
	{
		switch (type)
		{
			case StageData.EnemyType.General:
				return "CommonBar02";
			case StageData.EnemyType.Boss:
			{
				Transform trans = transform.Find("PortraitFrame");
				trans.localPosition = new Vector3(56f, -56f, 0f);
				trans.GetComponent<UIWidget>().width = 157;
				trans.GetComponent<UIWidget>().height = 114;
				return "CommonBar03";
			}
			case StageData.EnemyType.Chief:
			{
				Transform trans = transform.Find("PortraitFrame");
				trans.localPosition = new Vector3(40f, -56f, 0f);
				trans.GetComponent<UIWidget>().width = 191;
				trans.GetComponent<UIWidget>().height = 115;
				return "CommonBar04";
			}
			default:
				return string.Empty;
		}
	}
	
	public string GetStringFromElement(CardElement ce)
	{
		// Appends one tag for each element flag that is set, in a fixed order. For example,
		// Fire|Water gives [fire][water], and no flags give an empty string.
		string str = string.Empty;
		if ((ce & CardElement.CE_Nature) != 0)
			str += "[nature]";
		if ((ce & CardElement.CE_Fire) != 0)
			str += "[fire]";
		if ((ce & CardElement.CE_Earth) != 0)
			str += "[earth]";
		if ((ce & CardElement.CE_Water) != 0)
			str += "[water]";
		if ((ce & CardElement.CE_Dark) != 0)
			str += "[dark]";
		return str;
    }
}
