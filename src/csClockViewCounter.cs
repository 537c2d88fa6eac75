using UnityEngine;

public class csClockViewCounter : MonoBehaviour {

	public UILabel mCountLabel;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void ClockCheckRepeater()
	{	
	}

	public void OnEnable()
	{
		// Cancelling first stops a repeat enable from starting a second one-second repeater.
		this.CancelInvoke("ClockCheckRepeater");
		this.InvokeRepeating("ClockCheckRepeater", 0, 1.0f);
	}

	public void OnDisable()
	{
		this.CancelInvoke("ClockCheckRepeater");
	}
}
