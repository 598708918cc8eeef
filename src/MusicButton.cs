/*
 * Toggle button for music; initialization simply uses ToggleButton's base behavior.
 */
using UnityEngine;

public class MusicButton : ToggleButton
{
 public override void InitializeState()
    {
        base.InitializeState();
    }
}
