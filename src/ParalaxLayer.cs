/*
 * Parallax layers placed at a layer depth and moved by a controller; the texture layer scrolls
 * horizontally by a ratio of the camera's movement and shifts vertically by an offset.
 */
using UnityEngine;

public abstract class ParallaxLayer : MonoBehaviour {
	public bool beforeTransition = true;

	public int layerNumber;

	public float horizontalParallaxRatio = 1;
	public float verticalParallaxRatio = 1;

	protected float xParallax;
	protected float yParallax;

	protected virtual void Awake(){
		transform.position = new Vector3(transform.position.x, transform.position.y, LayerHelper.LayerDepth(layerNumber));
	}

	public abstract void UpdateParallax(float deltaX, float verticalOffset);
}

[ExecuteInEditMode]
public class ParallaxTextureLayer : ParallaxLayer {
	private Vector3 initialPosition;

	/// <summary>
	/// Setting position also resets the base height and depth that UpdateParallax uses.
	/// </summary>
	public float position {
		set {
			Vector3 p = transform.position;
			p.x = value;
			p.z = LayerHelper.LayerDepth(layerNumber);

			initialPosition = p;
			transform.position = p;
		}
	}

	protected override void Awake() {
		base.Awake();

		initialPosition = transform.position;
	}

	public override void UpdateParallax(float deltaX, float verticalOffset) {
		// With horizontalParallaxRatio at 0.5, the layer moves half as far as the camera each
		// frame; a verticalParallaxRatio of 1 keeps it at its initial height, while 0 moves it by
		// the full vertical offset.
		transform.position = new Vector3(
			transform.position.x + deltaX * horizontalParallaxRatio,
			initialPosition.y + verticalOffset * (1f - verticalParallaxRatio),
			initialPosition.z
		);
	}
}
