/*
 * Screen mesh with base behavior and empty enable and disable handlers.
 */
using UnityEngine;

public class ScreenMeshTwoD : ScreenMeshBase {
    protected void OnEnable()
    {
    }
    protected void OnDisable()
    {
    }
}
