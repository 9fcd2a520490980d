using UnityEngine;

/// <summary>
/// Base of the scene-wide managers: the instance is looked up in the scene the first time it is
/// asked for (and again whenever the cached one has been destroyed), so it can be read before that
/// component has woken.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T cachedInstance;

	public static T instance
	{
		get
		{
			// Unity's == treats a destroyed object as null, so a stale cache is looked up again.
			if (cachedInstance == null)
			{
				cachedInstance = Object.FindObjectOfType<T> ();
			}
			return cachedInstance;
		}
	}
}
