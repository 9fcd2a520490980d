/*
 * Removes this object at Start when the app is the full version.
 */
using UnityEngine;

public class DestroyInFullVersion : MonoBehaviour
{
	void Start ()
	{
		if (GameManager.instance.appDefinition.isFullVersion) { Destroy (gameObject); }
	}
}
