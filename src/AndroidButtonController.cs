using UnityEngine;
using System;

public class AndroidButtonController : MonoBehaviour
{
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

                    Action cancelAction = () =>
                    {
                        UIController.instance.infoTextWindow.Close();
                    };

                    UIController.instance.infoTextWindow.Show(quitGameTitle.localizedText, quitGameQuestion.localizedText, quitGameNegative.localizedText, cancelAction, quitGameAffirmative.localizedText, quitAction);
                    return;
                }
            }
        }
    }
}
