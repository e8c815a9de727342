/*
 * Loading screen that zeroes its progress bar, shows a random tip and picks a background sprite by
 * weighted chance. Start then loads MainGameRoot.s_nextScene, or Main when that is null,
 * asynchronously, and updates the bar and the percentage label every frame until loading is done.
 */
using UnityEngine;
using System.Collections;

public class Sprite_Loading : MonoBehaviour 
{
	public UISprite m_background;

	private readonly int[] c_preDefinedProbability = {100, 20, 60, 60, 240};
	void Awake()
	{
		//set default progress bar value
		this.transform.GetComponent<UIProgressBar>().value = 0;
		//set tips with random content
		this.transform.Find("Tips").GetComponent<UILabel>().text = DB_Tips.GetRandomField().m_desc; 
		//set image according to probability
		int t_value = 1;
		System.Random ran = new System.Random();
		int sum = c_preDefinedProbability.Length - 1;
		// The last array entry is the modulus, not a weight, so target falls in 0..239. The
		// cumulative weights 100, 120, 180 and 240 give backgrounds 1 to 4; target 150 first
		// passes at 180, so the result is "Background03".
		int target = ran.Next()%c_preDefinedProbability[sum];
		int t_current = 0;
		for(int i = 0; i < sum; i++)
		{
			t_current += c_preDefinedProbability[i];

			if(t_current > target)
			{
				t_value = i + 1;
				break;
			}
		}
		m_background.spriteName = "Background" + string.Format("{0:00}", t_value);
	}
	void Start()
	{
		if(MainGameRoot.s_nextScene == null)
		{
			StartCoroutine(LoadScene("Main"));
		}
		else
		{
			StartCoroutine(LoadScene(MainGameRoot.s_nextScene));
		}
	}
	IEnumerator LoadScene(string sceneName)
	{
		AsyncOperation ao = Application.LoadLevelAsync(sceneName);
		
		while(!ao.isDone)
		{
			this.transform.GetComponent<UIProgressBar>().value = ao.progress;
			this.transform.Find("Label").GetComponent<UILabel>().text = ((int)(ao.progress * 100)).ToString() + "%";
			yield return null;
		}
	}
}
