// Stand-in for Unity's Canvas and CanvasGroup (engine not available here).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        private float groupAlpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        public float alpha
        {
            get { return groupAlpha; }
            set { groupAlpha = Mathf.Clamp01(value); }
        }
    }
}
