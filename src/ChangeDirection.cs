/// <summary>
/// EAT_FORWARD and EAT_BACKWARD have the same names as in EAnimsType, but this is a separate type.
/// </summary>
public enum ChangeDirection
{
	EAT_FORWARD,
	EAT_BACKWARD
}
