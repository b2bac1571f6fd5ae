/// <summary>
/// Sixteen animation kinds numbered 0 to 15, from Run, Left and Right through collisions and flight
/// to the start, ride and stop rail steps.
/// </summary>
public enum AnimationType
{
	Run = 0,
	Left = 1,
	Right = 2,
	Jump = 3,
	Roll = 4,
	FrontCollision = 5,
	LeftCollision = 6,
	HalfCollision = 7,
	Fly = 8,
	DiveOnce = 9,
	JetPack = 10,
	Salto = 11,
	Boost = 12,
	StartRail = 13,
	RailRide = 14,
	StopRail = 15
}
