using UnityEngine;

/// <summary>
/// Base of the game's component singletons (GPGSMng), which keep their own instance.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
}
