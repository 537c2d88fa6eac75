using UnityEngine;

/// <summary>
/// Carries no behaviour of its own.
/// </summary>
public class csTutorialMessageInfo : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
