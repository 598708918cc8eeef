/*
 * Toggle button for notifications; initialization uses ToggleButton's base behavior.
 */
using UnityEngine;

public class NotificationButton : ToggleButton
{
    public override void InitializeState()
    {
        base.InitializeState();

    }
}
