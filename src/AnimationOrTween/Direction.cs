/*
 * Playback direction choices, signed so Reverse is -1, Forward is 1 and Toggle sits at 0.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1
	}
}
