/*
 * Disables after reverse at -1, after forward at 1, or never at 0, using the same signs as
 * Direction.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1
	}
}
