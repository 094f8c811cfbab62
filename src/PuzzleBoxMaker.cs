/*
 * Empty edit-mode component; the puzzle scene destroys any instance at start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PuzzleBoxMaker : MonoBehaviour
{
}
