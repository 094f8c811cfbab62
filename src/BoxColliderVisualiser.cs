/*
 * An empty component that can only be added alongside a BoxCollider.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class BoxColliderVisualiser : MonoBehaviour
{
}
