/*
 * Screen mesh that uses the base class behavior without changes.
 */
using UnityEngine;

public class ScreenMeshSingleLeft : ScreenMeshBase {

}
