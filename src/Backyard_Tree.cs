/*
 * Drives a fruit tree that shows one of three fruit groups at a time. Start picks a random group.
 * Every third disposed fruit respawns that group's fruits and advances to the next group in a
 * 0→1→2→0 cycle. ShowNextGroup marks each fruit of the new group as hanging and grows it in with a
 * delayed elastic scale. ShowLeaves is the shake feedback a fruit triggers when pulled off.
 */
using DG.Tweening;
using UnityEngine;

public class Backyard_Tree : MonoBehaviour
{
    public Transform FruitsGroup;
    public GameObject FallingLeaves;
    public Transform Folliage;

    /// <summary>
    /// Counts disposals since the last group change and is reset at 3.
    /// </summary>
    int fruitsDisposed;
    int actualFruitGroup;

    public void OnDisposedFruit()
    {
        fruitsDisposed++;
        if(fruitsDisposed >= 3){
            fruitsDisposed = 0;
            for (int i = 0; i < FruitsGroup.GetChild(actualFruitGroup).childCount; i++)
            {
                // Every fruit of the finished group is respawned before the switch, so they are in
                // place when that group comes round again.
                FruitsGroup.GetChild(actualFruitGroup).GetChild(i)
                    .GetComponent<Interactable>().Respawn();
            }

            actualFruitGroup++;
            // The index cycles 0, 1, 2; for example, after group 2 the next group is 0.
            if(actualFruitGroup >= 3){
                actualFruitGroup = 0;
            }
            ShowNextGroup();
        }
    }

    public void ShowLeaves()
    {
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTreeTremble, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        FallingLeaves.SetActive(false);
        // Turning the leaves off and on re-enables them from scratch, even if they were already
        // active.
        FallingLeaves.SetActive(true);
        Folliage.DOShakeRotation(0.5f, 10, 8, 90, true);
        // A snap to a random tilt of up to ±10° on each axis in 0.1 s, then an elastic return to
        // zero once that snap ends.
        Folliage.DOLocalRotate(new Vector3(Random.Range(-10f, 10f), Random.Range(-10f, 10f), Random.Range(-10f, 10f)), 0.1f);
        Folliage.DOLocalRotate(Vector3.zero, 0.7f)
        .SetDelay(0.1f)
        .SetEase(Ease.OutElastic);
    }

    void ShowNextGroup()
    {
        for (int i = 0; i < FruitsGroup.childCount; i++)
        {
            FruitsGroup.GetChild(i).gameObject.SetActive(i == actualFruitGroup);
            if(i == actualFruitGroup){
                for (int j = 0; j < FruitsGroup.GetChild(i).childCount; j++)
                {
                    GameObject Fruit = FruitsGroup.GetChild(i).GetChild(j).gameObject;
                    // Each fruit is hidden and squashed to 0.4/0.8/0.4. It reappears only when its
                    // own tween starts, so the fruits pop in at random times within 0.5 s.
                    Fruit.SetActive(false);
                    Fruit.GetComponent<BackyardFruit>().IsOnTree = true;
                    Fruit.transform.localScale = new Vector3(0.4f, 0.8f, 0.4f);
                    Fruit.transform.DOScale(Vector3.one, 0.5f)
                    .SetDelay(Random.Range(0f, 0.5f))
                    .SetEase(Ease.OutElastic)
                    .OnStart(()=> { 
                        Fruit.SetActive(true);
                    });
                }
            }
        }
    }

	// Use this for initialization
	void Start () {
        // The integer Random.Range excludes its upper bound, so this yields 0, 1 or 2.
        actualFruitGroup = Random.Range(0, 3);
        ShowNextGroup();
        FallingLeaves.SetActive(false);
	}
}
