using UnityEngine;

public class csTimerDestroy : MonoBehaviour {

	public float mTime;

	// Use this for initialization
	void Start () {
		// mTime is read once at Start; later changes do not reschedule the destroy.
		Invoke("DestroyGameObject",mTime);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void DestroyGameObject(){
		Destroy(gameObject);
	}

}
