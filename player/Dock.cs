// The children's dock: rides on the main camera 5.5 in front of it, along the bottom edge of the screen.
using UnityEngine;
using static SceneKit;

public static class Dock
{
    static readonly string[] Names = { "Neil", "Mia", "Gus", "Coco", "Matt" };

    // parent: the main camera (the dock's Start finds the screen's bottom-right corner 5.5 in front of it
    // and reads its local x as half the visible width). kids: Neil, Mia, Gus, Coco, Matt.
    public static CharacterSelectionDock Build(GameObject parent, Character[] kids)
    {
        GameObject root = Make("CharacterSelectionDock", parent);
        CharacterSelectionDock dock = root.AddComponent<CharacterSelectionDock>();
        Camera camera = parent.GetComponent<Camera>();
        float halfHeight = 5.5f * (float)System.Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        float halfWidth = halfHeight * camera.aspect;

        Make("BottomRightAnchor", root, halfWidth, -halfHeight, 5.5f);
        GameObject bottom = Make("BottomAnchor", root, 0f, -halfHeight, 5.5f);
        GameObject panel = Make("Dock", bottom);
        GameObject group = Make("CharactersGroup", panel);
        for (int i = 0; i < Names.Length; i++)
        {
            GameObject button = Make(Names[i] + "Button", group, (i - 2) * 0.7f);
            Add<SpriteRenderer>(Make("View", button, 0f, -1.3f), "sprite", Sprite(Names[i] + "Button"));
            GameObject touch = Make("TouchDetector", button);
            Add<BoxCollider2D>(touch, "size", new Vector2(0.6f, 0.6f));
            Add<CharacterSelectionButtonTouchDetector>(touch, "dock", dock);
            Wire(Add<CharacterSelectionButton>(button, "showingCharacter", (CharacterName)i, "posY", 0f));
        }

        // Over the open dock's lower part of the screen, a little nearer the camera than the buttons so that no child's box reaches it.
        GameObject detector = Make("CharacterDetector", panel, 0f, 0f, -1f);
        detector.layer = 13;
        Add<BoxCollider>(detector, "isTrigger", true, "center", new Vector3(0f, 0.3f, 0f), "size", new Vector3(2f * halfWidth, 1.6f, 0.1f));
        Add<CharacterSelectionDetector>(detector, "dock", dock);

        GameObject handle = Make("DockButton", panel, halfWidth - 0.5f, -0.07f);
        Add<BoxCollider2D>(handle, "offset", new Vector2(0f, 0.25f), "size", new Vector2(0.8f, 0.5f));
        GameObject dragger = Make("Dragger", handle);
        Add<SpriteRenderer>(Make("DraggerView", dragger, 0f, 0.25f), "sprite", Sprite("DockButton"));
        CharacterSelectionDockSlider slider = Add<CharacterSelectionDockSlider>(handle,
            "selectionDock", dock, "dockTransform", panel.transform, "dragger", dragger.transform);

        Set(dock, "Neil", kids[0], "Mia", kids[1], "Gus", kids[2], "Coco", kids[3], "Matt", kids[4], "slider", slider);
        Wire(dock);
        return dock;
    }
}
