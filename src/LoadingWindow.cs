/*
 * Modal loading indicator whose isLoading flag other code reads to ignore input or to close it
 * after store callbacks. While loading, Update turns three gears by 3 degrees each frame, with the
 * middle gear turning in reverse.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingWindow : PopupUIManagerWindowBase {
    public CanvasGroup loadingWindowCanvasGroup;

    public Image background;
    public RectTransform gear1;
    public RectTransform gear2;
    public RectTransform gear3;

    private Vector3 rotDelta = new Vector3(0,0,3f);

    public bool isLoading { get; private set; }
    
    public void Show () {
        isLoading = true;
        
        // DOKill stops any fade still running so the new one does not compete with it. Show fades
        // the background alpha to 0 and Close fades it to 0.5, each over 0.3 seconds.
        background.DOKill();
        background.DOFade(0f, .3f).SetEase(Ease.OutQuad);

        Show(false);
    }

    public void Close () {
        isLoading = false;

        background.DOKill();
        background.DOFade(0.5f, .3f).SetEase(Ease.OutQuad);

        Close(false);
    }

    private void Update () {
        if (isLoading) {
            gear1.localRotation = Quaternion.Euler(gear1.localRotation.eulerAngles + rotDelta);
            gear2.localRotation = Quaternion.Euler(gear2.localRotation.eulerAngles - rotDelta);
            gear3.localRotation = Quaternion.Euler(gear3.localRotation.eulerAngles + rotDelta);
        }
    }
}
