/*
 * A tap challenge that must be passed before a guarded action runs: the player is told to tap one
 * of three coloured locks a random number of times. Show stores the reason and callback, clears
 * the progress fills, picks the challenge and writes the instructions. It then opens without sound
 * and plays the open clip 0.1s later. A right tap lowers the count and fills that lock's bar; a
 * wrong tap empties all bars and restores the full count. On success taps are blocked, the window
 * closes and the callback runs shortly after.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using ZenraNia;
using System.Collections.Generic;

public class ParentalGate : PopupUIManagerWindowBase
{
	public CanvasGroup		parentalGateCanvasGroup;
	public Text 			instructionsLabel;
	public Image 			pinkButtonProgress;
	public Image 			yellowButtonProgress;
	public Image 			greenButtonProgress;
	
	System.Action 			onParentalGateSuccess;
	string 					parentalGateReason;
	string 					selectedColor;
	int 					remainingTaps;
	int 					originalRemainingTaps;
	bool 					parentalGateSuccees;
	/// <summary>
	/// These strings must match the lockColor values passed to OnLockTap and the comparisons in
	/// SetText and HighlightLock; ColorsText columns follow this order.
	/// </summary>
	string[] 				colors 			= {"Pink","Yellow","Green"};
	string[,]				ColorsText 		= {{"pink" , "yellow","green"},
		{"rosa", "amarillo","verde"},
		{"rosa","amarelo",  "verde"}};
	/// <summary>
	/// Rows are English, Spanish and Portuguese; columns are the text before the colour, between
	/// the colour and the count, after the count, and the closing tail.
	/// </summary>
	string[,] 				InstructionsText 		= {{"Tap the ", " lock ", " times", " to continue"},
		{"Pulsa el candado "," ", " veces", " para continuar"},
		{"Toque o cadeado ", " ", " vezes", " para continuar"}};

	public void Show(string parentalGateReason, System.Action onParentalGateSuccess)
	{
		this.parentalGateReason = parentalGateReason;
		this.onParentalGateSuccess = onParentalGateSuccess;
		pinkButtonProgress.fillAmount = yellowButtonProgress.fillAmount = greenButtonProgress.fillAmount = 0;
		SetChallenge();
		SetText();
		Show(playSound:false);
		StartCoroutine(PlayOpenWindowClip(0.1f));
	}

	IEnumerator PlayOpenWindowClip (float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		GameManager.instance.soundKit.PlayClip(UIController.instance.openWindowClip,SoundKitChannel.SFX_CHANNEL);
	}

	void SetChallenge()
	{
		selectedColor = colors[UnityEngine.Random.Range(0,3)];
		// The integer overload excludes the upper bound, so the count is 3 or 4.
		remainingTaps = UnityEngine.Random.Range(3,5);
		originalRemainingTaps = remainingTaps;
	}

	void SetText()
	{
		// An unmatched language stays at 0 and shows English.
		int colorID = 0;
		int languageID = 0;

		if (GameManager.instance.languageKit.GetLanguage() == SupportedLanguage.English)
		{
			languageID = 0;
		}
		else if (GameManager.instance.languageKit.GetLanguage() == SupportedLanguage.Spanish)
		{
			languageID = 1;
		}
		else if (GameManager.instance.languageKit.GetLanguage() == SupportedLanguage.Portuguese)
		{
			languageID = 2;
		}

		if(selectedColor == "Pink")
		{
			colorID = 0;
		}
		else if(selectedColor == "Yellow")
		{
			colorID = 1;
		}
		else if(selectedColor == "Green")
		{
			colorID = 2;
		}
		
		// English, Yellow and 4 give "Tap the yellow lock 4 times to continue", with "yellow lock
		// 4 times" coloured.
		instructionsLabel.text = InstructionsText[languageID, 0]+ "<color=#9f6cfa>" + ColorsText[languageID,colorID] + InstructionsText[languageID, 1] +
			originalRemainingTaps.ToString() + InstructionsText[languageID, 2] + "</color>" + InstructionsText[languageID, 3];
	}

	public void OnCloseButtonTap()
 	{
		if(!isTapAllowed) return;

		isTapAllowed = false;
		GameManager.instance.soundKit.PlayClip(UIController.instance.closeWindowClip,SoundKitChannel.SFX_CHANNEL);
		GameManager.instance.analyticsKit.Post("ParentalGateClosedByUser", new Dictionary<string, object>(){{"GateReason", parentalGateReason}});
		Close(playSound:true);
	}

	public void OnLockTap(string lockColor)
	{
		if(!isTapAllowed) return;

		if(lockColor == selectedColor)
		{
			remainingTaps--;
			// The success check runs before the highlight, so the final tap blocks further taps
			// and still animates its bar to full.
			CheckIfParentalGateSucceeded();
			HighlightLock(lockColor);
			GameManager.instance.soundKit.PlayClip(UIController.instance.parentalGateRightButtonClip,SoundKitChannel.SFX_CHANNEL);
		}
		else
		{
			pinkButtonProgress.DOKill(false);
			yellowButtonProgress.DOKill(false);
			greenButtonProgress.DOKill(false);

			pinkButtonProgress.DOFillAmount(0, 0.3f).SetEase(Ease.InOutQuad);
			yellowButtonProgress.DOFillAmount(0, 0.3f).SetEase(Ease.InOutQuad);
			greenButtonProgress.DOFillAmount(0, 0.3f).SetEase(Ease.InOutQuad);

			// Any wrong lock restarts the whole count, not just one step.
			remainingTaps = originalRemainingTaps;
			GameManager.instance.soundKit.PlayClip(UIController.instance.parentalGateWrongButtonClip,SoundKitChannel.SFX_CHANNEL);
		}
	}

	void HighlightLock(string lockColor)
	{
		// Fraction of taps done, e.g. with 4 taps after 2 correct ones 2*0.25 = 0.5.
		float progress = (originalRemainingTaps - remainingTaps) * (1f / originalRemainingTaps);
		
		if(lockColor == "Pink")
		{
			pinkButtonProgress.DOKill(false);
			pinkButtonProgress.DOFillAmount(progress, 0.3f).SetEase(Ease.InOutQuad);
		}
		else if(lockColor == "Yellow")
		{
			yellowButtonProgress.DOKill(false);
			yellowButtonProgress.DOFillAmount(progress, 0.3f).SetEase(Ease.InOutQuad);
		}
		else if(lockColor == "Green")
		{
			greenButtonProgress.DOKill(false);
			greenButtonProgress.DOFillAmount(progress, 0.3f).SetEase(Ease.InOutQuad);
		}
	}

	void CheckIfParentalGateSucceeded()
	{
		if(remainingTaps <= 0)
		{
			isTapAllowed = false;
			GameManager.instance.soundKit.PlayClip(UIController.instance.parentalGateSuccessClip,SoundKitChannel.SFX_CHANNEL);
			GameManager.instance.analyticsKit.Post("ParentalGateSuccess", new Dictionary<string, object>(){{"GateReason", parentalGateReason}});
			parentalGateSuccees = true;

			// After 0.4s the window closes silently with closeOthers set; 0.1s later the caller's
			// success action runs.
			DOTween.Sequence().AppendInterval(0.4f).AppendCallback(()=>{
				Close(false, 0f, parentalGateSuccees);
			}).AppendInterval(0.1f).AppendCallback(()=>{
				onParentalGateSuccess.Invoke();
			});
		}
	}
}
