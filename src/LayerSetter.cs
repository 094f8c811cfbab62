/*
 * Maps a layer number to a z depth, which LayerSetter applies once in Awake.
 */
using UnityEngine;

public class LayerHelper {
	public const int foreground = -10;

	public const int background = -5;

	public static int LayerDepth(int layerNumber){
		// Negative numbers count down from the foreground depth, so -1 gives -10 and -2 gives -11;
		// zero and above count up from the background depth, so 0 gives -5 and 3 gives -2.
		if (layerNumber < 0){
			return LayerHelper.foreground + (layerNumber + 1);
		}

		return LayerHelper.background + layerNumber;
	}
}

public class LayerSetter : MonoBehaviour {
	public int layerNumber;

	void Awake () {
		transform.position = new Vector3(transform.position.x, transform.position.y, LayerHelper.LayerDepth(layerNumber));
	}
}
