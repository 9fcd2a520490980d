/*
 * Turns drag deltas into curtain widths and room light. Each curtain's x scale stays between 0.2
 * (open) and 1 (closed). After any change, SetRoomLight derives one intensity from both widths and
 * feeds it to the scene's ambient light, the light behind the curtains, the sunbeam alpha and the
 * glow tint.
 */
using UnityEngine;

public class Curtains : MonoBehaviour
{
    public Transform LeftCurtainView;
    public Transform RightCurtainView;
    public Light LightBehindCurtains;
    public GameObject Glow;
    public ParticleSystem Sunbeam;

    Material glowMaterial;

    Vector3 openCurtainScale = new Vector3(0.2f, 1.0f, 1.0f);
    const float minLightIntensity = 0.5f;
    const float maxLightIntensity = 0.9f;
    AudioSource soundSource;

    public void OnLeftCurtainTouchDown(float touchDelta)
	{
        var actualCurtainScale = LeftCurtainView.transform.localScale;
        // Adds half the world-space drag, so dragging 0.4 units right widens the left curtain by
        // 0.2.
        actualCurtainScale.x += touchDelta * 0.5f;
        actualCurtainScale.x = Mathf.Clamp(actualCurtainScale.x, 0.2f, 1.0f);
        LeftCurtainView.transform.localScale = actualCurtainScale;
        SetRoomLight();
    }

	public void OnRightCurtainTouchDown(float touchDelta)
	{
        var actualCurtainScale = RightCurtainView.transform.localScale;
        // The sign is flipped for the mirrored side, so dragging left widens the right curtain.
        actualCurtainScale.x += touchDelta * -0.5f;
        actualCurtainScale.x = Mathf.Clamp(actualCurtainScale.x, 0.2f, 1.0f);
        RightCurtainView.transform.localScale = actualCurtainScale;
        SetRoomLight();
    }

    private void SetRoomLight()
    {
        float alphaMaxValue = 0.25f;
        // Each curtain's width above 0.2 lowers the intensity by a quarter of that width. Both
        // open gives 0.9, and both closed gives 0.9 - 0.2 - 0.2 = 0.5, the two limits defined
        // above.
        float newLightIntensity = maxLightIntensity - (LeftCurtainView.transform.localScale.x - 0.2f)  * alphaMaxValue - (RightCurtainView.transform.localScale.x - 0.2f) * alphaMaxValue;
        SceneController.instance.SetActualRoomLight(newLightIntensity);
        // Runs opposite to the room light: 0.24 with both curtains open and 1.2 with both closed.
        LightBehindCurtains.intensity = (2.0f - 2.0f * newLightIntensity) * 1.2f;
        if (Sunbeam != null)
        {
            Color sunbeamColor = Sunbeam.startColor;
            // Maps intensity 0.5 to 0.9 onto alpha 0 to 0.098, so the sunbeam fades as the
            // curtains close.
            sunbeamColor.a = (newLightIntensity - minLightIntensity) * 0.098f / (maxLightIntensity - minLightIntensity);
            Sunbeam.startColor = sunbeamColor;
        }

        Color tintColor = glowMaterial.GetColor("_TintColor");
        // Glow alpha is 0 when the curtains are open and 0.48 when they are closed, the same
        // formula SceneController.SetGlowLight uses. The material is shared, so every renderer
        // using it changes.
        tintColor.a = (maxLightIntensity - newLightIntensity) * 1.2f;
        glowMaterial.SetColor("_TintColor", tintColor);
    }

    void Start()
    {
        glowMaterial = Glow.GetComponent<MeshRenderer>().sharedMaterial;
        // Both curtains start open, and the lighting is not recomputed here.
        LeftCurtainView.transform.localScale = openCurtainScale;
        RightCurtainView.transform.localScale = openCurtainScale;
    }
}
