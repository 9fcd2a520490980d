using UnityEngine;

public class Arrow : MonoBehaviour
{

    public float Amplitude;

    float m_initPosX;
    // Use this for initialization
    void Start()
    {
        m_initPosX = transform.localPosition.x;
    }

    // Update is called once per frame
    void Update()
    {
        // The arrow swings around its start X; the factor 6 gives a period of about 1.05 seconds.
        float posX = m_initPosX + Amplitude * Mathf.Sin(6 * Time.time);
        transform.localPosition = new Vector3(posX, transform.localPosition.y, transform.localPosition.z);
    }
}
