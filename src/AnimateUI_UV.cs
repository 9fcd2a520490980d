/*
 * Scrolls the texture inside a RawImage by adding fixed steps to its uvRect offset once per frame,
 * so the image pans continuously.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimateUI_UV : MonoBehaviour
{
	private RawImage rawImage;

	public float verticalVelocity = 0.002f;
	public float horizontalVelocity = 0.002f;

	void Start ()
	{
		rawImage = GetComponent<RawImage>();
	}

	void Update ()
	{
		Rect uvRect = rawImage.uvRect;
		uvRect.x += horizontalVelocity;
		uvRect.y += verticalVelocity;
		rawImage.uvRect = uvRect;
	}
}
