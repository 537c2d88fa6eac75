/*
 * Keeps inspector lists of top, center and half-center UI objects next to an ad base object, and
 * calls the static RefreshUIState whenever the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class csADReleativeUIController : MonoBehaviour {

	public GameObject mAdBaseObject;

	public List<GameObject> mTopUIContainer = new List<GameObject>();
	public List<GameObject> mCenterUIContainer = new List<GameObject>();
	public List<GameObject> mCenterUIContainer_half = new List<GameObject>();
	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnEnable()
	{
		RefreshUIState();
	}

	public static void RefreshUIState()
	{
	}
}
