/*
 * Runs a countdown that keeps going across scene loads for the drink item, one tick per second
 * from 7200 by default. The remaining seconds are saved to csPlayerSecure as "Time_" plus the
 * number, so CustomInit can resume counting after a restart when DrinkItemState is "Y".
 * GetInstance lazily creates the single object. At zero, DrinkItemState becomes "N" and the timer
 * stops and resets.
 */
using UnityEngine;

public class csSoulTimerController : MonoBehaviour
{

    private int mTime = 7200;

	
	public static csSoulTimerController _instance = null;
	private void Awake() 
	{
		DontDestroyOnLoad (transform.gameObject);
	}
	public static csSoulTimerController GetInstance()
	{
		if( _instance == null) {
			GameObject admobControllerObj = new GameObject("DrinkTimerController");
			admobControllerObj.AddComponent<csSoulTimerController>();
			// AddComponent already runs Awake, which marks the object DontDestroyOnLoad; _instance
			// is set only here, not in Awake.
			_instance = admobControllerObj.GetComponent<csSoulTimerController>();

			_instance.CustomInit();
	    }
		return _instance;
	}

    public void CustomInit()
    {

		string state = csPlayerSecure.GetInstance().GetString("DrinkItemState");
		if( state == "Y" )
		{
	        string temp = csPlayerSecure.GetInstance().GetString("CURRETN_DRINK_TIME");
	        if (temp == string.Empty)
	        {
                temp = "Time_7200";
	        }

            temp = temp.Replace("Time_", string.Empty);
            mTime = int.Parse(temp);

            //#10
            InvokeRepeating("Timer", 1.0f, 1.0f);
		}
        
    }

    public void StartTimer()
    {
        // Guards against a second InvokeRepeating, which would tick twice per second; StartTimer
        // does not change DrinkItemState.
        if (IsInvoking("Timer"))
            return;

        string temp = csPlayerSecure.GetInstance().GetString("CURRETN_DRINK_TIME");
        if (temp == string.Empty )
        {
            temp = "Time_7200";
        }

        temp = temp.Replace("Time_", string.Empty);
        mTime = int.Parse(temp);

        //#10
        InvokeRepeating("Timer", 1.0f, 1.0f);
    }

    public void Timer()
    {
        mTime--;

        csPlayerSecure.GetInstance().SetString("CURRETN_DRINK_TIME", "Time_"+mTime.ToString());

        //#11
        if (mTime <= 0)
        {
            csPlayerSecure.GetInstance().SetString("DrinkItemState", "N");
            ResetTime();
        }
    }

    public int GetTime()
    {
		string state = csPlayerSecure.GetInstance().GetString("DrinkItemState");
		// When the state is "N" the reported time is 0, even though mTime holds 7200 after a
		// reset.
		if (state == "N") {
			return 0;
		} else {
        	return mTime;
		}
    }

    public void ResetTime()
    {
        //#1
        if (IsInvoking("Timer"))
        {
            CancelInvoke("Timer");
        }

        //## 추가된 ResetTime 처리 #3월 추가됨 ##-----------------------
        mTime = (7200);

        csPlayerSecure.GetInstance().SetString("CURRETN_DRINK_TIME", "Time_" +mTime.ToString());
    }

}
