/*
 * Holds one public label reference, mGetHonorLabel, for other code to set.
 */
using UnityEngine;

public class csStateClearPopup : MonoBehaviour {

	public UILabel mGetHonorLabel;

}
