using UnityEngine;

public class csUILabelLanguageConvert : MonoBehaviour {
	public string mCurrentKey = string.Empty;
	public string mCurrentIOS = string.Empty;
	// Use this for initialization
	void Start () {
		// Missing UILabel leaves the object untouched; the conversion runs once at Start, not per
		// frame.
		UILabel currentLabel = gameObject.GetComponent<UILabel>();;
		
		if(currentLabel != null)
		{
			// Empty key keeps the label's existing text; a null key still reaches LO.SysString.
			if(mCurrentKey != string.Empty)
				currentLabel.text = LO.SysString(mCurrentKey);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
