/// <summary>
/// Sound toggle; ToggleButton matches its type name to adjust effect volumes.
/// </summary>
public class SoundButton : ToggleButton
{
	public override void InitializeState()
	{
		base.InitializeState();
	}
}
