/// <summary>
/// Three presets with implicit values 0 to 2: STRAIGHT, JUMP and HORIZONTAL_WAVE.
/// </summary>
public enum ECoinPresetType
{
	STRAIGHT,
	JUMP,
	HORIZONTAL_WAVE
}
