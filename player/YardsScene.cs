// The front yard and the back yard: trees, star, plants, watering can, bucket and pool; fruit tree, handcart, frogs.
// The street's cars belong to GameScene's EnvironmentController; the children walk in around x -0.2..0.8, z -2..0.5.
using UnityEngine;
using static SceneKit;

public static class YardsScene
{
    public static void Build(Transform rooms)
    {
        // Both rooms must exist under rooms: Transform.Find returns null for a missing name, and
        // the .gameObject that follows then throws.
        BuildFrontyard(rooms.Find("Frontyard").gameObject);
        BuildBackyard(rooms.Find("Backyard").gameObject);
    }

    static void BuildFrontyard(GameObject room)
    {
        // The tree stands at (-3.2, 0, 0.5). Its crown, 2.6 above, holds three foliage pieces and
        // its own falling-leaves particle system.
        GameObject tree = Make("Frontyard_Tree", room, -3.2f, 0f, 0.5f);
        Art("Trunk", tree, 0f, 1f, 0f);
        GameObject crown = Make("Crown", tree, 0f, 2.6f, 0f);
        Art("FolliageC", crown, 0f, 0f, 0f);
        Art("FolliageR", crown, 1.5f, 0.44f, -0.3f);
        Art("FolliageL", crown, -0.6f, 1f, -1.48f);
        Make<ParticleSystem>("FallingLeaves", crown);
        GameObject bird = Art("BirdView", tree, 0.8f, 2.2f, -0.8f);
        Art("BirdLeftWing", bird, 0.15f, 0f, 0f).transform.localRotation = Quaternion.Euler(0f, 0f, 45f);
        Art("BirdRightWing", bird, -0.15f, 0f, 0f).transform.localRotation = Quaternion.Euler(0f, 0f, -45f);
        // A 2D touch box, 3 wide and 2.4 tall and centred 2.8 up, covers the crown apart from the
        // trigger box Receiver adds on the tree itself.
        Add<BoxCollider2D>(Make("TouchDetector", tree, 0f, 2.8f), "size", new Vector2(3f, 2.4f));
        // The trigger box is centred 2.25 up and is 3.5 tall, so it spans y 0.5 to 4 over the
        // trunk and crown.
        Receiver<Frontyard_Tree>(tree, new Vector3(0f, 2.25f, 0f), new Vector3(2.6f, 3.5f, 2f));
        Wire(tree.GetComponent<Frontyard_Tree>());

        GameObject star = Make("FrontyardStar", room, -1.6f, 0f, 1f);
        Art("Pole", star, 0f, 1.4f, 0f);
        Art("StarView", star, 0f, 3f, 0f);
        // The 2D box is offset to y 3, the height of StarView, and is 0.8 square around it.
        Add<BoxCollider2D>(star, "offset", new Vector2(0f, 3f), "size", new Vector2(0.8f, 0.8f));
        Wire(star.AddComponent<FrontyardStar>());

        GameObject plant = Make("Plant", room, 3.6f, 0f, -2f);
        Art("PlantView", plant, 0f, 0.4f, 0f);
        // With offset 0.4 and height 0.8, the box spans the plant from the ground (y 0) up to 0.8.
        Add<BoxCollider2D>(plant, "offset", new Vector2(0f, 0.4f), "size", new Vector2(0.7f, 0.8f));
        Wire(plant.AddComponent<Plant>());

        GameObject bed = Make("WateringPlant", room, 2.6f, 0f, 0.3f);
        Transform[] groups = new Transform[3];
        for (int g = 0; g < groups.Length; g++)
        {
            // Three groups sit at x -0.8, 0 and 0.8, each 0.3 above the bed's origin.
            groups[g] = Make("FlowerGroup" + (g + 1), bed, (g - 1) * 0.8f, 0.3f).transform;
            for (int f = 0; f < 7; f++)
            {
                // Seven flowers per group run from x -0.3 to 0.3 in steps of 0.1. (f % 2) * 0.2 -
                // 0.1 sets z to -0.1 for even f and 0.1 for odd f, giving two staggered rows.
                Art("Flower" + (f + 1), groups[g].gameObject, (f - 3) * 0.1f, 0f, (f % 2) * 0.2f - 0.1f);
            }
        }
        // The three group transforms go to WateringPlant under the field name FlowerGroup.
        Receiver<WateringPlant>(bed, new Vector3(0f, 0.6f, -0.1f), new Vector3(2.6f, 1.2f, 1.6f), "FlowerGroup", groups);

        Interactable can = Item("WateringCan", room, 2f, -2.6f, InteractableType.WATERING_CAN, new Vector3(0.5f, 0.4f, 0.3f));
        Make<ParticleSystem>("WateringParticles", can.View, 0.3f, 0.3f);
        Make<ParticleSystem>("WaterSplashParticles", can.gameObject);
        // InteractableWearable is added before WateringCan is wired, and the bucket below follows
        // the same order.
        can.gameObject.AddComponent<InteractableWearable>();
        Wire(can.gameObject.AddComponent<WateringCan>());

        GameObject pool = Make("Pool", room, -2.6f, 0f, -2f);
        Art("PoolView", pool, 0f, 0.2f, 0f);
        Receiver<PoolBucketRefiller>(pool, new Vector3(0f, 0.3f, 0f), new Vector3(1.6f, 0.6f, 1.2f));

        Interactable bucket = Item("Bucket", room, -1.6f, -2.6f, InteractableType.BUCKET, new Vector3(0.45f, 0.4f, 0.45f));
        // The bucket's water view starts hidden.
        Art("BucketWaterContent", bucket.View, 0f, 0.3f, 0f).SetActive(false);
        Make<ParticleSystem>("WaterSplashEffect", bucket.gameObject);
        bucket.gameObject.AddComponent<InteractableWearable>();
        Wire(bucket.gameObject.AddComponent<Bucket>());
    }

    static void BuildBackyard(GameObject room)
    {
        GameObject treeObject = Make("Backyard_Tree", room, -2.5f, 0f, 0.3f);
        Art("Trunk", treeObject, 0f, 1f, 0f);
        GameObject folliage = Art("Folliage", treeObject, 0f, 2.8f, 0f);
        Make<ParticleSystem>("FallingLeaves", folliage);
        GameObject fruits = Make("FruitsGroup", treeObject);
        // The Backyard_Tree component must exist before the fruit loop, because every Fruit call
        // takes it.
        Backyard_Tree tree = treeObject.AddComponent<Backyard_Tree>();
        string[] kinds = { "Apple", "Orange", "RedApple" };
        // juices[g] pairs with kinds[g]: apples carry 3, oranges 2 and red apples 3.
        int[] juices = { 3, 2, 3 };
        for (int g = 0; g < kinds.Length; g++)
        {
            GameObject group = Make(kinds[g] + "Group", fruits);
            for (int i = 0; i < 3; i++)
            {
                // Nine fruits, three per kind, sit at x -0.8, 0 and 0.8 and y 2.3, 2.8 and 2.3,
                // all at z -0.6.
                Interactable fruit = Fruit(kinds[g] + (i + 1), group, (i - 1) * 0.8f, 2.3f + (i % 2) * 0.5f, -0.6f, tree, juices[g]);
                // Gravity is off, so each fruit hangs where it was placed in the crown.
                fruit.Rigidbody.useGravity = false;
                Add<FruitFromTree>(fruit.gameObject, "BackyardTree", tree);
            }
        }
        // Wire(tree) runs only after all nine fruits exist under FruitsGroup.
        Wire(tree);

        GameObject cart = Make("Handcart", room, 2.5f, 0f, -1.5f);
        Art("HandcartView", cart, 0f, 0.4f, 0f);
        // The cart body gets a 3D box, 1.6x0.8x0.8, that is not a trigger, with its bottom on the
        // ground.
        Add<BoxCollider>(cart, "center", new Vector3(0f, 0.4f, 0f), "size", new Vector3(1.6f, 0.8f, 0.8f));
        GameObject melons = Make("HandcartWatermelonGroup", cart, 0f, 0.8f);
        for (int i = 0; i < 3; i++)
        {
            Art("Watermelon" + (i + 1), melons, (i - 1) * 0.5f, 0.15f, 0.15f);
        }
        // This is the cart's one interactive watermelon, with juice 1 and the backyard tree as its
        // Tree. Unlike the tree's fruit, it gets no useGravity change and no FruitFromTree.
        Interactable melon = Fruit("Watermelon", cart, 0.3f, 0.8f, -0.2f, tree, 1);
        // Marks it as the cart watermelon and hands it the group of three decorative melons.
        Set(melon.GetComponent<BackyardFruit>(), "IsCartWatermelon", true, "HandcartWatermelonGroup", melons.transform);

        GameObject frogs = Make("Frogs", room, 0.5f, 0f, -2.6f);
        Transform[] views = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            views[i] = Art("Frog" + (i + 1), frogs, (i - 1) * 0.5f, 0.15f, 0f).transform;
        }
        // A single 2D box, 1.5 wide, covers all three frogs at x -0.5, 0 and 0.5.
        Add<BoxCollider2D>(frogs, "offset", new Vector2(0f, 0.15f), "size", new Vector2(1.5f, 0.4f));
        Add<Frogs>(frogs, "FrogsView", views);
    }

    // A fruit to eat (two bites), juice or bin: FRUIT, eatable, disposable, with its BackyardFruit.
    static Interactable Fruit(string name, GameObject parent, float x, float y, float z, Backyard_Tree tree, int juice)
    {
        Interactable fruit = Kids.Make(name, parent, new Vector3(x, y, z), InteractableType.FRUIT, new Vector3(0.35f, 0.35f, 0.35f));
        GameObject[] bites = { Art(name + "Whole", fruit.View, 0f, 0.17f, 0f), Art(name + "Bitten", fruit.View, 0f, 0.17f, 0f) };
        // Two bite views share one spot, Whole then Bitten, and there are no alternative views.
        Add<InteractableEatable>(fruit.gameObject, "IsEmpty", false, "FoodViews", bites, "AlternativeViews", new GameObject[0]);
        fruit.gameObject.AddComponent<InteractableDisposable>();
        Add<BackyardFruit>(fruit.gameObject, "Tree", tree, "JuiceContent", juice);
        return fruit;
    }

    /// <summary>
    /// Floor items: y is always 0, and only x and z come from the caller.
    /// </summary>
    static Interactable Item(string name, GameObject room, float x, float z, InteractableType type, Vector3 size)
    {
        return Kids.Make(name, room, new Vector3(x, 0f, z), type, size);
    }

    // The receiver on the object itself: a trigger box on layer 13.
    static T Receiver<T>(GameObject go, Vector3 centre, Vector3 size, params object[] fields) where T : Component
    {
        // Layer is a property of the GameObject, so every collider on it, including any added
        // earlier, is on layer 13.
        go.layer = 13;
        Add<BoxCollider>(go, "isTrigger", true, "center", centre, "size", size);
        // Any extra name/value pairs go to the component added here.
        return Add<T>(go, fields);
    }
}
