/*
 * A file edit view whose Start and OnDestroy only call the base versions.
 */
using UnityEngine;

public class JalvatorFileEditView : PIFileEditView
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

}
