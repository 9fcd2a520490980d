/*
 * Reacts to a fruit being picked up. A fruit still hanging on its tree makes the tree shake once
 * and gets a push along -z. The handcart watermelon instead makes every melon in its cart group
 * hop and bounce back, once. On drop, velocity is zeroed only when gravity is off, so bodies under
 * gravity keep their motion.
 */
using UnityEngine;
using DG.Tweening;

public class BackyardFruit : MonoBehaviour, IWhileDragAndDropEvents
{

    public Backyard_Tree Tree;

    Interactable interactable;
    /// <summary>
    /// Read by the blender receiver as a 1-based index into its content objects.
    /// </summary>
    public int JuiceContent;
    /// <summary>
    /// Set true by the tree whenever this fruit's group is shown, and cleared on the first drag, so
    /// the tree shakes once per hanging fruit.
    /// </summary>
    public bool IsOnTree;

    [Header("Cart Watermelon")]
    public Transform HandcartWatermelonGroup;
    public bool IsCartWatermelon;
    /// <summary>
    /// Starts true and is cleared on the first drag, so the cart bounce plays only once per
    /// watermelon.
    /// </summary>
    bool isOnCart = true;

    public void OnDrag()
    {
        if(IsOnTree){
            IsOnTree = false;
            Tree.ShowLeaves();
            interactable.Rigidbody.velocity += new Vector3(0, 0, -2);
        }else if(IsCartWatermelon && isOnCart){
            isOnCart = false;

            for (int i = 0; i < HandcartWatermelonGroup.childCount; i++)
            {
                Transform melon = HandcartWatermelonGroup.GetChild(i);
                float originalY = melon.localPosition.y;
                // Each melon rises by a random 0.1–0.3 units.
                float raiseMelonY = originalY + Random.Range(0.1f, 0.3f);
                melon.DOLocalMoveY(raiseMelonY, 0.1f);
                // The return tween waits a random 0–0.2 s, so the melons land out of step.
                melon.DOLocalMoveY(originalY, 0.7f).SetEase(Ease.OutBounce).SetDelay(Random.Range(0f, 0.2f));
            }
        }
    }

    public void OnDrop()
    {
        if(!interactable.Rigidbody.useGravity){
            interactable.Rigidbody.velocity = Vector3.zero;
        }
    }

    // Use this for initialization
    void Start()
    {
        interactable = GetComponent<Interactable>();
    }
}
