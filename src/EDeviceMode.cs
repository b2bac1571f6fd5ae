/// <summary>
/// Two modes, with EDM_HUD as 0 and the default, and EDM_ACC as 1.
/// </summary>
public enum EDeviceMode
{
	EDM_HUD,
	EDM_ACC
}
