// The kit's demo scene (SceneTest): the common UI parts, a blurred main camera and the test buttons.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static SceneKit;

/// <summary>
/// Builds the kit's test screen over a main camera placed 1 up and 10 back, once UIScene has made
/// the common UI parts. A screen-sized canvas holds a SceneTest whose handlers each button calls on
/// tap. The SceneTest then gets the camera's blur component.
/// </summary>
public static class DemoScene
{
    public static void Build()
    {
        Camera camera = UIScene.MainCamera(null, new Vector3(0f, 1f, -10f));
        UIScene.Build(() => BuildSceneTest(camera));
    }

    static void BuildSceneTest(Camera camera)
    {
        RectTransform root = UI("SceneTest", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
        root.gameObject.AddComponent<Canvas>();
        SceneTest test = root.gameObject.AddComponent<SceneTest>();
        GameObject go = root.gameObject;
        // w and h are half the screen's size, and the buttons' positions are offsets from its
        // centre. At 1920x1080, HomeButton lands at (-810, 390), 150 in from the top-left corner.
        float w = Screen.width / 2f;
        float h = Screen.height / 2f;

        LabelledButton("PlayButton", go, "Play", test.OnTapOnPlayButton, 0f, 0f);
        LabelledButton("HomeButton", go, "Home", test.OnTapOnHomeButton, -w + 150f, h - 150f);
        LabelledButton("ParentalControlButton", go, "Parents", test.OnTapOnParentalControlButton, w - 250f, h - 150f);

        GameObject output = Image("Output", go, 0f, -h + 120f, 1000f, 140f).gameObject;
        Text("OutputText", output, "", 0f, 0f, 960f, 120f);

        GameObject group = UI("ButtonsGroup", go, 0f, 0f, 1000f, 400f).gameObject;
        // Landscape lays the four buttons in a row 420 apart, at x = -630, -210, 210 and 630.
        // Portrait stacks them in a column 180 apart, at y = 270, 90, -90 and -270.
        float step = Screen.width > Screen.height ? 420f : 0f;
        float rise = Screen.width > Screen.height ? 0f : 180f;
        LabelledButton("PurchaseButton", group, "Purchase", test.OnTapOnPurchaseButton, -1.5f * step, 1.5f * rise);
        LabelledButton("RateButton", group, "Rate", test.OnTapRateButton, -0.5f * step, 0.5f * rise);
        LabelledButton("FullScreenAdButton", group, "Full-screen ad", test.OnTapFullScreenAdButton, 0.5f * step, -0.5f * rise);
        LabelledButton("InfoButton", group, "Info", test.OnTapInfoButton, 1.5f * step, -1.5f * rise);

        // The blur component comes from the camera that UIScene.MainCamera made, and is set before
        // Wire.
        test.sceneCamera = camera.GetComponent<BlurOptimized>();
        Wire(test);
    }
}
