// Stand-in for the Google Cardboard SDK's head component: a plain component (no head tracking).
using UnityEngine;

public class CardboardHead : MonoBehaviour
{
}
