/*
 * Makes an object bob and sway around its starting local position and Z rotation. X, Y and
 * rotation each follow their own sine wave over Time.time.
 */
using UnityEngine;

public class FloatMovement : MonoBehaviour
{
	public float amplitudeX;
	public float speedX;
	public float amplitudeY;
	public float speedY;
	public float amplitudeRot;
	public float speedRot;
	public float randomDesviation;

	private float initPosX;
	private float initPosY;
	private float initRotation;

	void Start ()
	{
		initPosX = transform.localPosition.x;
		initPosY = transform.localPosition.y;
		initRotation = transform.eulerAngles.z;

		// A random extra speed between 0 and randomDesviation is added to X and Y, so each
		// instance gets its own frequency; the rotation speed gets no random extra.
		speedX += Random.Range (0, randomDesviation);
		speedY += Random.Range (0, randomDesviation);
	}

	void Update ()
	{
		// The offset stays within plus or minus amplitudeX, because Sin returns values from -1 to
		// 1.
		float newXPos = initPosX + amplitudeX * Mathf.Sin (speedX * Time.time);
		float newYPos = initPosY + amplitudeY * Mathf.Sin (speedY * Time.time);
		float newRotation = initRotation + amplitudeRot * Mathf.Sin (speedRot * Time.time);

		transform.localPosition = new Vector3 (newXPos, newYPos, transform.localPosition.z);
		transform.rotation = Quaternion.AngleAxis (newRotation, Vector3.forward);
	}
}
