/*
 * Marker component that lets a slot find its spawned object among its children.
 */
using UnityEngine;

public class LevelPrefab : MonoBehaviour
{

}
