/// <summary>
/// Two bars, with EST_BGS at 0 and EST_SFX at 1.
/// </summary>
public enum ESoundBarType
{
	EST_BGS,
	EST_SFX
}
