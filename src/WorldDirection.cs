/// <summary>
/// Opposite directions are negatives of each other: North is -1 and South is 1, East is -2 and West
/// is 2.
/// </summary>
public enum WorldDirection
{
	North = -1,
	East = -2,
	West = 2,
	South = 1
}
