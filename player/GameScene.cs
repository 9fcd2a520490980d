// The daycare game scene. For now only the kit's common parts and the camera rig (the rooms come with a later issue).
using UnityEngine;
using static SceneKit;

public static class GameScene
{
    public static void Build()
    {
        // Introduction moves the rig; the camera rides on it.
        GameObject rig = Make("CameraRig", null, 0f, 5f, -9.7f);
        UIScene.MainCamera(rig, Vector3.zero);
        UIScene.Build();
    }
}
