/*
 * Sways an object around its starting local pose every frame. The x position follows a cosine and
 * y a sine at twice the speed, each within 0.02 units, while the z rotation swings up to 3 degrees
 * either side.
 */
using UnityEngine;

public class Radio_Dance : MonoBehaviour {

    float AmplitudeX = 0.02f;
    float SpeedX = 4;

    float AmplitudeY = 0.02f;
    float SpeedY = 8;

    float AmplitudeRot = 3;
    float SpeedRot = 4;

    private float m_initPosX;
    private float m_initPosY;
    private float m_initRotation;

    private bool m_shouldUpdate;

    void Start() {
        m_shouldUpdate = true;
        m_initPosX = transform.localPosition.x;
        m_initPosY = transform.localPosition.y;
        m_initRotation = transform.localRotation.eulerAngles.z;
    }

    void Update() {

        if (!m_shouldUpdate) {
            return;
        }

        float x = m_initPosX + AmplitudeX * Mathf.Cos(SpeedX * Time.time);
        float y = m_initPosY + AmplitudeY * Mathf.Sin(SpeedY * Time.time);
        float rotation = m_initRotation + AmplitudeRot * Mathf.Sin(SpeedRot * Time.time);

        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
        // The rotation is rebuilt about the z axis alone, so any starting x or y rotation is
        // replaced.
        transform.localRotation = Quaternion.AngleAxis(rotation, Vector3.forward);
    }
}
