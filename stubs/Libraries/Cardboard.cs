// Stand-in for the Google Cardboard SDK for Unity (legacy): the SDK object with its VR-mode switch; there is no
// head tracking and no stereo rendering.
using UnityEngine;

public class Cardboard : MonoBehaviour
{
    static Cardboard sdk;
    public bool VRModeEnabled;

    public static Cardboard SDK
    {
        get
        {
            if (sdk == null)
                sdk = new GameObject("Cardboard").AddComponent<Cardboard>();
            return sdk;
        }
    }
}
