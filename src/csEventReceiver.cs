/*
 * A base receiver whose virtual Listener ignores every event until overridden.
 */
using UnityEngine;
using System.Collections.Generic;

public class csEventReceiver : MonoBehaviour
{
	public virtual void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
	}
}
