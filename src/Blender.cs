/*
 * Forwards a serving event to the blender's receiver, which clears its shown contents.
 */
using UnityEngine;

public class Blender : MonoBehaviour, IServingEvents
{
    public BlenderReceiver BlenderReceiver;

    public void OnServedContent()
    {
        BlenderReceiver.OnServedContent();
    }

}
