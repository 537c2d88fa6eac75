using UnityEngine;

public class csWaterViewCounter : MonoBehaviour
{
    public UILabel mCountLabel;
	// Use this for initialization
	void Start () 
    {

    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void
        ClockCheckRepeater(){}


    public void OnEnable()
    {
        // Cancelling first stops repeated enables from stacking several one-second repeaters.
        CancelInvoke("ClockCheckRepeater");
		InvokeRepeating("ClockCheckRepeater", 0f, 1f);
    }

    /// <summary>
    /// Stops the repeater while the object is inactive.
    /// </summary>
    public void OnDisable()
    {
        CancelInvoke("ClockCheckRepeater");
    }
}
