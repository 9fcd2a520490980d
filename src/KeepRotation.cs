using UnityEngine;

public class KeepRotation : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Keeps world rotation at identity whatever the parent does, every frame.
        this.transform.rotation = Quaternion.identity;
    }
}
