using UnityEngine;

/// <summary>
/// Every callback is empty, so the component adds no behaviour.
/// </summary>
public class TextShower : MonoBehaviour {
	// Awake is called when the script instance is being loaded.
	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
