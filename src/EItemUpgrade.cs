/// <summary>
/// Tiers start at 1, so the default value 0 names no tier.
/// </summary>
public enum EItemUpgrade
{
	EIU_TIER1 = 1,
	EIU_TIER2,
	EIU_TIER3
}
