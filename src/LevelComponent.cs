/*
 * Maps each LevelComponentType to a slot size and a gizmo colour through two static switches,
 * while each MonoBehaviour subclass records its own type in the type field.
 */
using UnityEngine;

public abstract class LevelComponent : MonoBehaviour
{

	public LevelComponentType type;

	protected LevelComponent ()
	{
	}

	/// <summary>
	/// Returns the footprint as width then height. For example, StaticColliderLarge gives 6 by 14,
	/// while OrbPath and any value outside the listed cases get Vector2.zero.
	/// </summary>
	public static Vector2 GetSlotSizeForType (LevelComponentType type)
	{
		switch (type) {
		case LevelComponentType.OrbPath:
			return Vector2.zero;
		case LevelComponentType.OrbGroupSmall:
			return new Vector2 (3f, 3f);
		case LevelComponentType.OrbGroupMedium:
			return new Vector2 (8.0f, 5f);
		case LevelComponentType.StaticColliderSmall:
			return new Vector2 (3f, 8f);
		case LevelComponentType.StaticColliderMedium:
			return new Vector2 (5f, 11f);
		case LevelComponentType.StaticColliderLarge:
			return new Vector2 (6f, 14f);
		case LevelComponentType.FloatingColliderSmall:
			return new Vector2 (3f, 3f);
		case LevelComponentType.FloatingColliderLarge:
			return new Vector2 (5f, 5f);
		case LevelComponentType.Chest:
			return new Vector2 (12f, 7f);
		case LevelComponentType.Blockage:
			return new Vector2 (5f, 25f);
		default:
			return Vector2.zero;
		}
	}

	/// <summary>
	/// Orb types draw yellow, every collider type draws red, Chest draws blue and Blockage draws
	/// cyan; unlisted values also fall back to red.
	/// </summary>
	public static Color GetGizmoColour (LevelComponentType type)
	{
		switch (type) {
		case LevelComponentType.OrbPath:
		case LevelComponentType.OrbGroupSmall:
		case LevelComponentType.OrbGroupMedium:
			return Color.yellow;
		case LevelComponentType.StaticColliderSmall:
		case LevelComponentType.StaticColliderMedium:
		case LevelComponentType.StaticColliderLarge:
		case LevelComponentType.FloatingColliderSmall:
		case LevelComponentType.FloatingColliderLarge:
			return Color.red;
		case LevelComponentType.Chest:
			return Color.blue;
		case LevelComponentType.Blockage:
			return Color.cyan;
		default:
			return Color.red;
		}
	}
}
