/// <summary>
/// Three sounds with implicit values 0 to 2: next, back and block.
/// </summary>
public enum ESoundType
{
	EST_NEXT,
	EST_BACK,
	EST_BLOCK
}
