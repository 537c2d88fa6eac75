/*
 * Scrolls the renderer's main texture offset diagonally by elapsed time times mSpeed, and draws it
 * on the Foreground sorting layer.
 */
using UnityEngine;

public class csAnimateUVs : MonoBehaviour 
{
	public float mSpeed;
	
	void Start () 
	{
		gameObject.GetComponent<Renderer>().sortingLayerName = "Foreground";
	}
	
	void Update () 
	{			
		gameObject.GetComponent<Renderer>().material.mainTextureOffset = new Vector2( Time.time * mSpeed, Time.time * mSpeed);
	}
}
