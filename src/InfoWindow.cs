/*
 * Generic message dialog with a title, body text and one or two buttons, each of which may run a
 * callback. Show sets the content and then opens the window through the base class. Each tap
 * handler blocks repeated taps and closes the window first, so the stored action runs only after
 * the window has started closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InfoWindow : PopupUIManagerWindowBase {
	public CanvasGroup infoWindowCanvasGroup;
    public Text titleLabel;
	public Text infoLabel;
	public RectTransform neutralButton;
	public Text neutralButtonLabel;
    public RectTransform positiveButton;
    public Text positiveButtonLabel;
    
    /// <summary>
    /// Callbacks replaced by SetContent on every Show; a null callback means the button only closes
    /// the window.
    /// </summary>
    private Action neutralButtonAction;
    private Action positiveButtonAction;

    public void Show (string newTitleText, string newInfoText, string leftButtonText = null, Action leftButtonAction = null, string rightButtonText = null, Action rightButtonAction = null) {
        SetContent(newTitleText, newInfoText, leftButtonText, leftButtonAction, rightButtonText, rightButtonAction);

        Show();
	}
    

	public void OnPositiveButtonTap () {
		if (!isTapAllowed)
			return;
		
		isTapAllowed = false;
        Close();

        if (positiveButtonAction != null)
            positiveButtonAction();
	}

    public void OnNeutralButtonTap () {
		if (!isTapAllowed)
			return;
		
		isTapAllowed = false;
        Close();

        if (neutralButtonAction != null)
            neutralButtonAction();
    }

    private void SetContent(string newTitleText, string newInfoText, string leftButtonText = null, Action leftButtonAction = null, string rightButtonText = null, Action rightButtonAction = null) {
        titleLabel.text = newTitleText;
        infoLabel.text = newInfoText;
        neutralButtonAction = leftButtonAction;
        positiveButtonAction = rightButtonAction;
        
        // Showing left button only
        if (rightButtonText == null) {
            neutralButton.gameObject.SetActive(true);
            positiveButton.gameObject.SetActive(false);

            // Move Left Button To Middle
            Vector2 newPos = neutralButton.localPosition; newPos.x = 0; neutralButton.localPosition = newPos;
            
            if (leftButtonText == null) {
                neutralButtonLabel.text = "OK";
            } else
                neutralButtonLabel.text = leftButtonText;

        // Both buttons
        } else {
            neutralButton.gameObject.SetActive(true);
            positiveButton.gameObject.SetActive(true);

            // Both buttons sit symmetrically at x = -216 and x = 216 in local space and keep their
            // y positions.
            Vector2 newPos = neutralButton.localPosition; newPos.x = -216f; 
            Vector2 newPos2 = positiveButton.localPosition; newPos2.x = 216f;

            neutralButton.localPosition = newPos;
            positiveButton.localPosition = newPos2;

            neutralButtonLabel.text = leftButtonText;
            positiveButtonLabel.text = rightButtonText;
        }

	}
}
