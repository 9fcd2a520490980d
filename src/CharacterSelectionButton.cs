/*
 * Makes one dock button for one character: in Awake it finds its touch collider and registers
 * itself in the scene's character selection list, then Pop and GoDown slide its view between the
 * hidden height and posY. SetButtonEnabled switches view, collider and whole object together.
 */
using DG.Tweening;
using UnityEngine;

public class CharacterSelectionButton : MonoBehaviour
{

    public CharacterName showingCharacter;

    [Space(12)]
    [Header("Button View")]
    public Transform view;
    [Space(12)]
    [Header("Character position in dock")]
    public float posY;

    [HideInInspector]
    public BoxCollider2D touchDetector;
    [HideInInspector]
    public int positionInDock; //the 0 position is the sledge

    public bool isAnimating { get; private set; }

    const float hiddenVerticalPosition = -1.3f;

    public void SetButtonEnabled(bool isEnabled)
    {
        view.gameObject.SetActive(isEnabled);
        if (touchDetector != null)
        {
            touchDetector.enabled = isEnabled;
        }

        gameObject.SetActive(isEnabled);
    }

    public bool CheckIfCharacterIsInActualRoom()
    {
        // Linear scan of the current room's characters, matched by name; an empty room gives
        // false.
        for (int i = 0; i < SceneController.instance.GetActualRoom().RoomCharacters.Count; i++)
        {
            if (SceneController.instance.GetActualRoom().RoomCharacters[i].CharacterName == showingCharacter)
            {
                return true;
            }
        }

        return false;
    }


    public void Pop(float delay)
    {
        // Stops any running slide first so a Pop during GoDown, or the reverse, does not leave two
        // tweens fighting over the same position.
        view.transform.DOKill();

        // Snaps to the hidden height before rising, so the pop always starts from below.
        view.transform.localPosition = new Vector3(0, hiddenVerticalPosition, -0.4f);

        view.transform.DOLocalMoveY(posY, 0.4f).SetEase(DG.Tweening.Ease.OutBack).SetDelay(delay);
    }

    public void GoDown()
    {
        view.transform.DOKill();

        view.transform.DOLocalMoveY(hiddenVerticalPosition, 0.5f).SetEase(DG.Tweening.Ease.OutExpo);
    }

    void Awake()
    {
        // Requires a child named TouchDetector; if it is missing, Find returns null and
        // GetComponent throws.
        touchDetector = transform.Find("TouchDetector").GetComponent<BoxCollider2D>();

        // Needs SceneController.instance to exist already when this button wakes.
        SceneController.instance.CharacterSelection.characterSelectionButtons.Add(this);

        view.transform.localPosition = new Vector3(view.transform.localPosition.x, hiddenVerticalPosition, view.transform.localPosition.z);
    }
}
