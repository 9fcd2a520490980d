/*
 * Removes this object at Start when running on an Android device.
 */
using UnityEngine;

public class DestroyOnAndroid : MonoBehaviour
{
	void Start ()
	{
		if (Application.platform == RuntimePlatform.Android) { Destroy (gameObject); }
	}
}
