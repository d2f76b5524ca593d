/*
 * Screen mesh with base behavior; its own Start and Update are empty.
 */
using UnityEngine;

public class ScreenMeshSingle : ScreenMeshBase
{
    void Start(){
    }

    void Update()
    {
      
    }
}
