/*
 * Holds a reference to a csDefaultButtonListener button; it defines no behaviour.
 */
using UnityEngine;

public class csTutoAdvice : MonoBehaviour
{
	public csDefaultButtonListener mButton;
}
