/*
 * Drives an upsell screen: while enabled, a particle image loops through five colour tweens and a
 * stretch tween whose completion restarts the cycle, and a dimmed background fades in (pausing the
 * game) or out (resuming it). EmitParticle and ResetTweener share the six tween fields, so each
 * restart kills the previous cycle and snaps the scale back first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BuyFullVersionController : MonoBehaviour
{
    public Image Background;

    public Image ParticleImage;
    public RectTransform ParticleTransform;
    public Color Color1 = Color.yellow;
    public Color Color2 = Color.green;
    public Color Color3 = Color.cyan;
    public Color Color4 = Color.magenta;
    public Color Color5 = Color.red;

    /// <summary>
    /// Kept so a new fade can kill one still running; a killed tween skips its OnComplete, so a
    /// pending hide cannot deactivate a background just shown again.
    /// </summary>
    Tweener fadeTweener;

    Tweener color1Tweener;
    Tweener color2Tweener;
    Tweener color3Tweener;
    Tweener color4Tweener;
    Tweener color5Tweener;

    Tweener scaleTweener;

    void OnEnable()
    {
        EmitParticle();
    }

    void OnDisable()
    {
        ResetTweener();
    }

    void EmitParticle()
    {
        ResetTweener();

        // One cycle: Color1 at once, then 0.4 s fades starting at 0.4, 0.6, 0.8 and 1.0 s; each
        // overlaps the next and the last ends at 1.4 s, before the 1.5 s scale tween restarts
        // everything.
        color1Tweener = ParticleImage.DOColor(Color1, 0);
        color2Tweener = ParticleImage.DOColor(Color2, 0.4f).SetDelay(0.4f);
        color3Tweener = ParticleImage.DOColor(Color3, 0.4f).SetDelay(0.6f);
        color4Tweener = ParticleImage.DOColor(Color4, 0.4f).SetDelay(0.8f);
        color5Tweener = ParticleImage.DOColor(Color5, 0.4f).SetDelay(1f);


        scaleTweener = ParticleTransform.DOScale(new Vector3(1.35f, 1.5f, 1f), 1.5f)
            .SetEase(Ease.OutQuint)
            .OnComplete(EmitParticle);
    }

    void ResetTweener()
    {
        if (color1Tweener != null)
            color1Tweener.Kill();
        if (color2Tweener != null)
            color2Tweener.Kill();
        if (color3Tweener != null)
            color3Tweener.Kill();
        if (color4Tweener != null)
            color4Tweener.Kill();
        if (color5Tweener != null)
            color5Tweener.Kill();
        if (scaleTweener != null)
            scaleTweener.Kill();

        ParticleTransform.localScale = new Vector3(1, 0.74f, 1);
    }

    public void OnBuyFullVersionTap()
    {
        // The purchase is passed to the gate as a delegate rather than called here.
        UIController.instance.parentalGate.Show("Full Version", delegate ()
        {
            GameManager.instance.storeKit.BuyProductID(GameManager.instance.appDefinition.inAppId);
        });
    }

    public void ShowBuyFullVersionBackground()
    {
        if (fadeTweener != null)
            fadeTweener.Kill();

        GameManager.instance.SetGameState(GameState.Paused);

        Background.gameObject.SetActive(true);

        // Reaches half opacity over 0.5 s after a 0.8 s delay.
        fadeTweener = Background.DOFade(0.5f, 0.5f).SetDelay(0.8f).SetEase(Ease.InOutQuint);
    }

    public void HideBuyFullVersionBackground()
    {
        if (fadeTweener != null)
            fadeTweener.Kill();

        GameManager.instance.SetGameState(GameState.Playing);

        fadeTweener = Background.DOFade(0, 0.2f).SetEase(Ease.OutQuint).OnComplete(delegate ()
        {
            Background.gameObject.SetActive(false);
        });
    }
}
