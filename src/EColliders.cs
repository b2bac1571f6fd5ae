/// <summary>
/// NONE is 0, so an unassigned field of this type holds NONE. BOX_C and MESH_C follow.
/// </summary>
public enum EColliders
{
	NONE,
	BOX_C,
	MESH_C
}
