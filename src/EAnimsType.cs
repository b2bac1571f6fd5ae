/// <summary>
/// Implicit values 0 and 1. ChangeDirection declares the same names as its own type, so neither
/// converts to the other without a cast.
/// </summary>
public enum EAnimsType
{
	EAT_FORWARD,
	EAT_BACKWARD
}
