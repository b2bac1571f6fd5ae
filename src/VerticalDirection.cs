public enum VerticalDirection
{
	/// <summary>
	/// Only down is set, to -1, so forward follows as 0 and up as 1.
	/// </summary>
	down = -1,
	forward,
	up
}
