/// <summary>
/// None is 0 and the others count on implicitly: ScrollWheel is 1, X is 2 and Y is 3.
/// </summary>
public enum MouseCodeEnum
{
	None = 0,
	ScrollWheel,
	X,
	Y
}
