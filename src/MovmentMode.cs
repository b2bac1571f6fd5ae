/// <summary>
/// Three modes set explicitly to 0, 1 and 2: Run, Fly and Swim.
/// </summary>
public enum MovmentMode
{
	Run = 0,
	Fly = 1,
	Swim = 2
}
