/*
 * Keeps one SceneManager across scene loads; any later copy destroys its own game object.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {
	public SceneManager() {}

	static SceneManager s_singleton = null;
	void Awake() {
		if( s_singleton == null ) {
			s_singleton = this;
			DontDestroyOnLoad(gameObject);
		} else if( s_singleton != this ) {
			Destroy(gameObject);
		}
	}
}
