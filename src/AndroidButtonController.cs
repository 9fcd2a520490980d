/*
 * Handles the Escape key, which Unity also reports for the Android back button, by stepping back
 * one level in the UI. While the loading window is up the press is ignored. Otherwise an open
 * popup is closed, gameplay returns to the title screen, and on the title screen a localized quit
 * confirmation is shown.
 */
using UnityEngine;
using System;

public class AndroidButtonController : MonoBehaviour
{
    /// <summary>
    /// Localized strings for the quit confirmation. The negative text labels the left button and
    /// the affirmative text labels the right one.
    /// </summary>
    public LocalizedTextCollection quitGameTitle;
    public LocalizedTextCollection quitGameQuestion;
    public LocalizedTextCollection quitGameAffirmative;
    public LocalizedTextCollection quitGameNegative;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (UIController.instance.loadingWindow.isLoading)
            {
                return;
            }

            if (UIController.instance.actualPopup != null)
            {
                UIController.instance.actualPopup.Close();
            }
            else
            {
                if (GameManager.instance.gameState == GameState.Playing)
                {
                    GameManager.instance.SetGameState(GameState.GameTitle);
                    return;
                }

                if (GameManager.instance.gameState == GameState.GameTitle)
                {

                    Action quitAction = () =>
                    {
                        Application.Quit();
                    };

                    // "No" only closes the question, which the window does by itself.
                    UIController.instance.infoTextWindow.Show(quitGameTitle.localizedText, quitGameQuestion.localizedText, quitGameNegative.localizedText, null, quitGameAffirmative.localizedText, quitAction);
                    return;
                }
            }
        }
    }
}
