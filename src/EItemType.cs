/// <summary>
/// Eleven item kinds numbered 0 to 10, with the four coin packs at 7 through 10.
/// </summary>
public enum EItemType
{
	EIT_AQUAGEAR,
	EIT_JETPACK,
	EIT_IMMORTAL,
	EIT_BONUSLEVEL,
	EIT_MULTIPLIER,
	EIT_ENERGY,
	EIT_DIAMONDS,
	EIT_COINPACK_1,
	EIT_COINPACK_2,
	EIT_COINPACK_3,
	EIT_COINPACK_4
}
