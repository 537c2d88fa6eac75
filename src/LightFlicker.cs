/*
 * Flickers the attached Light each frame with two sine waves offset by the object's position.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour {

	// Update is called once per frame
	void Update () {

        float sine = Mathf.Sin(transform.position.x + 15.58213f * Time.time) + Mathf.Sin(transform.position.y + 6.4624f * Time.time);
        sine *= 0.25f;
        // Maps the [-2, 2] sum into [0, 1], so intensity stays between 1.5 and 1.85.
        sine += 0.5f;

        GetComponent<Light>().intensity = 1.5f + 0.35f * sine;
	
	}
}
