// Stand-in for the 2D Toolkit plug-in (tk2dTiledSprite): a sprite tiled over a pixel area, scrolled by a texture offset.
using UnityEngine;

public class tk2dTiledSprite : tk2dBaseSprite
{
	/// <summary>Size of the tiled area in pixels.</summary>
	public Vector2 dimensions = new Vector2(50f, 50f);

	/// <summary>Horizontal offset of the tiled texture, in pixels.</summary>
	public float XOffset;
}
