/*
 * Recursively sets the enabled state of BoxColliders under a UI hierarchy, so that only controls
 * with a chosen tag stay clickable while others follow a flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class csTutorialFindObject : MonoBehaviour {

	Dictionary<string, string> container = new Dictionary<string, string>();

	public List<GameObject> hierarchyContainer = new List<GameObject>();
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void FindHeirachyTransform(Transform parent , bool _enable , string _useTag = "" ){

		if( parent.childCount == 0 ){
			return;
		}

		foreach(  Transform child in parent ){

			FindHeirachyTransform( child , _enable , _useTag );

			BoxCollider mBoxCollider = child.GetComponent<BoxCollider> ();

			if( mBoxCollider != null && child.tag != "TutorialMessage"){
				// Children tagged _useTag are enabled, all others take _enable, and
				// TutorialMessage colliders are left untouched. For example, _enable false with
				// tag Tutorial_3 leaves only Tutorial_3 controls active. Each child is set after
				// its own descendants.
				mBoxCollider.enabled = child.tag == _useTag ? true : _enable;
			}
		}

	}
}
