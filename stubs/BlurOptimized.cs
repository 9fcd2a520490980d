// Stand-in for the Standard Assets camera blur effect: nothing renders here, so its enabled flag is all there is.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
    }
}
