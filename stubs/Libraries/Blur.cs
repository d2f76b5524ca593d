// Stand-in for the Unity Standard Assets "Blur" image effect: a component that can be enabled and disabled;
// it does not blur anything (there is no rendering).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
    }
}
