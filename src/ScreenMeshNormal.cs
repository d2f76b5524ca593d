/*
 * Screen mesh that uses the base class behavior unchanged.
 */
using UnityEngine;

public class ScreenMeshNormal : ScreenMeshBase {

}
