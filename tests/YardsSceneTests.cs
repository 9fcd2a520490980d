/*
 * Drives the yards scene through scripted sessions of taps, drags and waits, then checks printed
 * sound lines, visibility, tween state, rotations and rigidbody flags. Each test builds its own
 * session with Playing, or with Backyard for the second yard, and the static helpers read
 * positions, angles, the shown fruit group and flower indices from that session. The flower
 * counter is a private static field, so one test sets and reads it through reflection to fix its
 * starting value.
 */
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class YardsSceneTests
{
    static Session Playing()
    {
        // Every test starts from this point, after the play button and the fixed waits have run.
        return Play.Game().Run("wait 2", "tap PlayButton", "wait 14");
    }

    static Session Backyard()
    {
        Session s = Playing();
        // Six right-arrow taps, each followed by a 1.5 s wait, before the session is handed back.
        for (int i = 0; i < 6; i++)
        {
            s.Run("tap ArrowRight", "wait 1.5");
        }
        return s;
    }

    static string KidIn(string room)
    {
        // First throws if no Character sits directly under a transform with that name. The
        // returned object name is later joined into paths such as kid + "/HeadReceiver".
        return Host.AllComponents<Character>().First(c => c.transform.parent.name == room).name;
    }

    static int Count(Session s, string line)
    {
        // Lines must match exactly, and the count covers the whole session so far, so sound counts
        // in tests are cumulative.
        return s.Lines.Count(l => l == line);
    }

    static Vector3 At(Session s, string path)
    {
        return s.Find(path).transform.position;
    }

    static Transform ShownGroup(Session s)
    {
        // Single throws unless exactly one child group is active, so each call also checks that
        // exactly one group is shown.
        return s.Find("FruitsGroup").transform.Cast<Transform>().Single(g => g.gameObject.activeSelf);
    }

    static int[] ShownFlowers(Session s)
    {
        // For each flower group this yields the index of its first active child, or -1 when none
        // is active; a group whose sixth child is active gives 5.
        return s.Get<WateringPlant>("WateringPlant").FlowerGroup
            .Select(g => g.Cast<Transform>().Select(f => f.gameObject.activeSelf).ToList().IndexOf(true)).ToArray();
    }

    static float Angle(Session s, string path)
    {
        // DeltaAngle maps the 0 to 360 euler value into -180 to 180, so 350 reads as -10 and tilts
        // compare around zero.
        return Mathf.DeltaAngle(0f, s.Find(path).transform.localEulerAngles.z);
    }

    static bool Near(Vector3 a, Vector3 b)
    {
        // Positions within 0.01 units of each other count as equal.
        return Vector3.Distance(a, b) < 0.01f;
    }

    /// <summary>
    /// GetField returns null if the field is absent, and the later SetValue and GetValue calls
    /// would then throw.
    /// </summary>
    static FieldInfo FlowerCounter = typeof(WateringPlant).GetField("numFlower", BindingFlags.NonPublic | BindingFlags.Static);

    [Fact]
    public void FrontyardTreeShakesWithTheBirdAndThrowsBackAToyButNotBucketsOrChildren()
    {
        Session s = Playing().Run("tap Frontyard_Tree/TouchDetector");
        Assert.True(s.Shown("Frontyard_Tree/Crown/FallingLeaves"));
        Assert.True(s.Get<ParticleSystem>("TapParticles").isPlaying);
        s.Run("wait 0.6");
        Assert.True(s.Printed("[sound] OnBirdAppears") && s.Shown("BirdView"));
        // Only one tremble is counted after both taps.
        s.Run("tap Frontyard_Tree/TouchDetector", "wait 2");
        Assert.Equal(1, Count(s, "[sound] OnTreeTremble"));
        Assert.False(s.Shown("BirdView"));
        s.Run("wait 0.5", "drag WateringCan/TouchCollider Frontyard_Tree/TouchDetector 1");
        // The can ends one unit to the right of FolliageC and stays kinematic.
        Assert.True(Near(At(s, "FolliageC") + Vector3.right, At(s, "WateringCan")));
        Assert.True(s.Get<Rigidbody>("WateringCan").isKinematic);
        s.Run("wait 2.5");
        // After the wait it is back at y near 0, to one decimal, and right of x = -1.5.
        Assert.Equal(0f, At(s, "WateringCan").y, 1);
        Assert.True(At(s, "WateringCan").x > -1.5f);

        string kid = KidIn("Frontyard");
        s.Run("wait 1", "drag Bucket/TouchCollider Frontyard_Tree/TouchDetector 1", "drag " + kid + "/TouchCollider Frontyard_Tree/TouchDetector 1");
        // The count of two comes from the first tap and the can, so neither the bucket nor the
        // child adds a tremble, and both stay non-kinematic.
        Assert.Equal(2, Count(s, "[sound] OnTreeTremble"));
        Assert.False(s.Get<Rigidbody>("Bucket").isKinematic || s.Get<Rigidbody>(kid).isKinematic);
    }

    [Fact]
    public void StarWobblesAndPlantSquashesEachTakingNoTapUntilDone()
    {
        Session s = Playing().Run("tap FrontyardStar", "wait 0.5");
        // Half a second after the tap the star is tilted between 28 and about 30 degrees.
        Assert.InRange(Angle(s, "StarView"), 28f, 30.01f);
        // This tap lands during the wobble and makes no sound, so the count stays at one.
        s.Run("tap FrontyardStar", "wait 3.1");
        Assert.Equal(1, Count(s, "[sound] OnTapSound"));
        Assert.Equal(0f, Angle(s, "StarView"), 1);
        s.Run("tap FrontyardStar", "tap Plant");
        // The star and the plant each sound once, which brings the count to three.
        Assert.Equal(3, Count(s, "[sound] OnTapSound"));
        Assert.True(DOTween.IsTweening(s.Find("PlantView").transform));
        // A tap while the plant tween runs is ignored; 0.6 s later the scale is back to one.
        s.Run("tap Plant", "wait 0.6");
        Assert.Equal(3, Count(s, "[sound] OnTapSound"));
        Assert.Equal(Vector3.one, s.Find("PlantView").transform.localScale);
        s.Run("tap Plant");
        Assert.Equal(4, Count(s, "[sound] OnTapSound"));
        Assert.True(s.Get<ParticleSystem>("TapParticles").isPlaying);
    }

    [Fact]
    public void WateringCanPoursOnPlantsUntilTakenAwayAndOnAChild()
    {
        Session s = Playing();
        // The three-second drag is started directly, so the following waits run while it is still
        // held.
        Input.Drag(s.Find("WateringCan/TouchCollider"), s.Find("FlowerGroup2"), 3f);
        s.Run("wait 1.6");
        AudioSource pouring = Host.AllComponents<AudioSource>().Single(a => a.clip != null && a.clip.name == "OnWateringPlants");
        Assert.True(pouring.isPlaying && pouring.loop);
        Assert.Equal(90f, Angle(s, "WateringCan/View"), 1);
        Assert.True(s.Shown("WateringParticles"));
        Assert.All(ShownFlowers(s), i => Assert.True(i >= 0));
        // Two seconds later the pouring sound, particles and tilt have all stopped.
        s.Run("wait 2");
        Assert.False(pouring.isPlaying);
        Assert.False(s.Shown("WateringParticles"));
        Assert.Equal(0f, Angle(s, "WateringCan/View"), 1);
        s.Run("wait 8");
        Assert.All(ShownFlowers(s), i => Assert.True(i >= 0));
        s.Run("wait 1.5");
        // The flowers are still shown 8 s later and hidden after a further 1.5 s.
        Assert.All(ShownFlowers(s), i => Assert.Equal(-1, i));

        string kid = KidIn("Frontyard");
        s.Run("drag WateringCan/TouchCollider " + kid + "/HeadReceiver 1", "wait 0.7");
        Assert.True(s.Printed("[sound] OnWaterCharacter") && s.Printed("[sound] KidHappy"));
        Assert.True(s.Shown("WaterSplashParticles") && s.Shown(kid + "/View/" + kid + "Head/EyesSurprise"));
    }

    [Fact]
    public void BucketFilledAtThePoolPoursOnceOnAChild()
    {
        // Holding the bucket over the pool for two seconds fills it.
        Session s = Playing().Run("drag Bucket/TouchCollider Pool/PoolView 2", "wait 1");
        Assert.True(s.Printed("[sound] OnBucketRefilling") && s.Shown("BucketWaterContent"));
        string kid = KidIn("Frontyard");
        s.Run("drag Bucket/TouchCollider " + kid + "/HeadReceiver 1", "wait 0.7");
        Assert.True(s.Printed("[sound] OnWaterCharacter") && s.Shown("WaterSplashEffect"));
        Assert.False(s.Shown("BucketWaterContent"));
        // The emptied bucket adds no second splash sound.
        s.Run("wait 2", "drag Bucket/TouchCollider " + kid + "/HeadReceiver 1", "wait 1");
        Assert.Equal(1, Count(s, "[sound] OnWaterCharacter"));
    }

    [Fact]
    public void BackyardFruitShakesTheTreeAndEveryThirdEatenBringsTheNextGroup()
    {
        Session s = Backyard().Run("tap DockButton", "wait 1", "drag NeilButton/TouchDetector Frogs", "wait 1",
            "drag Watermelon/TouchCollider Frogs 0.2");
        // After the watermelon is dragged onto the frogs, every handcart watermelon is tweening.
        Assert.True(s.Find("HandcartWatermelonGroup").transform.Cast<Transform>().All(m => DOTween.IsTweening(m)));
        Transform group = ShownGroup(s);
        // Positions are captured in child order, so they can be matched by sibling index later.
        Vector3[] places = group.Cast<Transform>().Select(f => f.position).ToArray();
        foreach (Transform fruit in group)
        {
            s.Run("drag " + Session.PathOf(fruit) + "/TouchCollider Neil/HeadReceiver 5");
        }
        // Feeding the three fruits gives three trembles and six eating sounds in all, and another
        // group is then shown.
        Assert.Equal(3, Count(s, "[sound] OnTreeTremble"));
        Assert.Equal(6, Count(s, "[sound] KidEating"));
        Assert.True(s.Shown("Backyard_Tree/Folliage/FallingLeaves"));
        Assert.NotSame(group, ShownGroup(s));
        s.Run("wait 1");
        // One second later each eaten fruit is back at its captured place.
        Assert.All(group.Cast<Transform>(), f => Assert.True(Near(places[f.GetSiblingIndex()], f.position)));
        Assert.All(ShownGroup(s).Cast<Transform>(), f => Assert.True(f.gameObject.activeSelf));
    }

    [Fact]
    public void EachTapSquashesTheNextFrogWithARibbit()
    {
        Session s = Backyard();
        int[] squashed = new int[4];
        for (int i = 0; i < 4; i++)
        {
            s.Run("tap Frogs", "tap Frogs");
            // Single requires exactly one frog to be tweening after the double tap, so the second
            // tap starts nothing new.
            squashed[i] = Enumerable.Range(1, 3).Single(n => DOTween.IsTweening(s.Find("Frog" + n).transform));
            s.Run("wait 0.8");
        }
        // The frogs go in order 1, 2, 3 and then wrap back to 1.
        Assert.Equal(new[] { 1, 2, 3, 1 }, squashed);
        Assert.Equal(4, Count(s, "[sound] FrogRibbit"));
    }

    [Fact]
    public void TreeRefusesBucketsBalloonsChildrenAndAnythingWhileTheBirdSings()
    {
        Session s = Playing();
        Frontyard_Tree tree = s.Get<Frontyard_Tree>("Frontyard_Tree");
        Interactable balloon = Host.AllComponents<Interactable>().First(i => i.InteractableType == InteractableType.BALLOON);
        foreach (Interactable refused in new[] { s.Get<Interactable>("Bucket"), balloon, s.Get<Interactable>(KidIn("Frontyard")) })
        {
            Assert.False(tree.OnDragEndedOverThis(refused));
        }
        Assert.False(s.Printed("[sound] OnTreeTremble"));
        Interactable can = s.Get<Interactable>("WateringCan");
        // While the bird sings the tree refuses the can at 2.9 s and accepts it by 3.1 s, which
        // marks the can busy.
        s.Run("tap Frontyard_Tree/TouchDetector", "wait 2.9");
        Assert.False(tree.OnDragEndedOverThis(can));
        s.Run("wait 0.2");
        Assert.True(tree.OnDragEndedOverThis(can));
        Assert.True(can.GetBusy());
    }

    [Fact]
    public void FlowerCounterGoesOneAGroupAcrossDancesAndWrapsAtSeven()
    {
        Session s = Playing();
        // Starting at 5 makes the three groups show 5, 6 and then 0 after the wrap at seven.
        FlowerCounter.SetValue(null, 5);
        // A half-second drag is too short to show any flower.
        s.Run("drag WateringCan/TouchCollider FlowerGroup2 0.5");
        Assert.All(ShownFlowers(s), i => Assert.Equal(-1, i));
        s.Run("drag WateringCan/TouchCollider FlowerGroup2 2");
        Assert.Equal(new[] { 5, 6, 0 }, ShownFlowers(s));
        // A second pour while flowers are shown leaves the indices unchanged.
        s.Run("drag WateringCan/TouchCollider FlowerGroup2 2");
        Assert.Equal(new[] { 5, 6, 0 }, ShownFlowers(s));
        // After 5, 6 and 0 the counter has moved on to 1.
        Assert.Equal(1, FlowerCounter.GetValue(null));
        s.Run("wait 12", "drag WateringCan/TouchCollider FlowerGroup2 2");
        // Once the flowers fade, the next pour continues at 1, 2, 3.
        Assert.Equal(new[] { 1, 2, 3 }, ShownFlowers(s));
    }

    [Fact]
    public void FruitGroupsTakeTurnsAfterEveryThirdDisposalAndWrapAround()
    {
        Session s = Playing();
        Transform groups = s.Find("FruitsGroup").transform;
        int shown = ShownGroup(s).GetSiblingIndex();
        for (int round = 1; round <= 3; round++)
        {
            Transform group = groups.GetChild(shown);
            for (int i = 0; i < 3; i++)
            {
                Assert.Same(group, ShownGroup(s));
                // Dispose is called directly, three times for each group.
                group.GetChild(i).GetComponent<InteractableDisposable>().Dispose();
            }
            s.Run("wait 1");
            // The shown group index wraps modulo 3, so the third round returns to the first group.
            shown = (shown + 1) % 3;
            Assert.Same(groups.GetChild(shown), ShownGroup(s));
            Assert.All(ShownGroup(s).GetComponentsInChildren<BackyardFruit>(), f => Assert.True(f.IsOnTree && f.gameObject.activeSelf));
        }
    }
}
