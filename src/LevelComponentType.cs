/// <summary>
/// Kinds of placeable level piece; LevelComponent maps each to its slot size and gizmo colour.
/// </summary>
public enum LevelComponentType
{
	OrbPath,
	OrbGroupSmall,
	OrbGroupMedium,
	StaticColliderSmall,
	StaticColliderMedium,
	StaticColliderLarge,
	FloatingColliderSmall,
	FloatingColliderLarge,
	Chest,
	Blockage
}
