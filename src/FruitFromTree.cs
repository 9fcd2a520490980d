/*
 * Reports each disposal of this fruit to its tree, which counts them toward a respawn.
 */
using UnityEngine;

public class FruitFromTree : MonoBehaviour, IDisposeEvents
{
    public Backyard_Tree BackyardTree;

    #region IDisposeEvents implementation

    public void OnDispose()
    {
        BackyardTree.OnDisposedFruit();
    }

    #endregion
}
