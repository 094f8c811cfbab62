/*
 * Stretches a tk2d tiled sprite across one stretch of the level and scrolls its texture instead of
 * moving the object sideways. Start calls PositionAndSizeMesh, which uses LevelSetupData and
 * beforeTransition to choose the start x and end x, then sets the sprite's dimensions in pixels.
 * UpdateParallax then shifts the texture offset horizontally and moves the object vertically.
 * Vertical movement is measured from initialPosition, which the position setter, Awake and
 * PositionAndSizeMesh all reset.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class ParallaxTiledTextureLayer : ParallaxLayer
{
    float textureWidth;
   	[HideInInspector]
    public float endPositon = 100; //meters
    public int pixelsPerUnit = 100;
    tk2dTiledSprite tiledSprite;

    private Vector3 initialPosition;

	/// <summary>
	/// Records the new spot as initialPosition, so later UpdateParallax calls measure their
	/// vertical offset from it.
	/// </summary>
	public float position { set {
			Vector3 newPosition = transform.position;
			
			newPosition.x = value;

			newPosition.z = LayerHelper.LayerDepth(layerNumber);
			initialPosition = newPosition;
			transform.position = newPosition;
		}
	}
	
	protected override void Awake() 
	{
		base.Awake();

        initialPosition = transform.position;
        tiledSprite = GetComponent<tk2dTiledSprite>();

        // A negative width is replaced with zero before Start resizes the sprite.
        if (tiledSprite.dimensions.x < 0)
        {
            tiledSprite.dimensions = new Vector2(0, tiledSprite.dimensions.y);
        }

	}

    protected void Start()
    {
        PositionAndSizeMesh();
    }

    public void PositionAndSizeMesh()
    {
        // Layers before the transition span levelStart to transition, and the others span
        // transition to levelEnd.
        if (!beforeTransition)
        {
            Vector3 temp = transform.position;
            temp.x = LevelSetupData.instance.transition;
            endPositon = LevelSetupData.instance.levelEnd;

            transform.position = temp;
        }
        else
        {
            Vector3 temp = transform.position;
            temp.x = LevelSetupData.instance.levelStart;
            transform.position = temp;

            endPositon = LevelSetupData.instance.transition;
        }

        initialPosition = transform.position;

        Vector2 tempVec = tiledSprite.dimensions;
        // The height comes from the current sprite's untrimmed bounds, converted to pixels.
        tempVec.y = tiledSprite.CurrentSprite.GetUntrimmedBounds().size.y * pixelsPerUnit; //has to be multiplied by 100pixels per unit. 
		tempVec.x = GetPixelDistanceToEndPoint();

        if (tiledSprite.dimensions.x < 0)
        {
            tiledSprite.dimensions = new Vector2(0, tiledSprite.dimensions.y);
        }

        tiledSprite.dimensions = tempVec;
    }

    public void Update()
    { 
   	}

	public override void UpdateParallax(float deltaX, float verticalOffset)
	{
		// The object stays put horizontally, and only the tile offset advances. The ratio converts
		// units to pixels: a 100-unit span over 5000 pixels gives 0.02, so deltaX 1 with ratio 0.5
		// adds 25.
		tiledSprite.XOffset = tiledSprite.XOffset + deltaX * horizontalParallaxRatio / GetPixelToUnityUnitsRatio();
        // With verticalParallaxRatio 1 the layer holds initialPosition.y, and with 0 it follows
        // the full offset.
        transform.position = new Vector3(initialPosition.x, initialPosition.y + verticalOffset * (1- verticalParallaxRatio), initialPosition.z);
	}

	/// <summary>
	/// Gives the span in pixels at the sprite's x scale. For example, x 0, end 100, pixelsPerUnit
	/// 100 and scale.x 2 give 100 * 50 = 5000.
	/// </summary>
	private float GetPixelDistanceToEndPoint()
	{
		//x pos
		float startPos = transform.position.x;
		//distance to go
		float distanceToTravel = endPositon - startPos;
		//how many pixel items would be fulfilling this ratio.
		return distanceToTravel * (pixelsPerUnit / tiledSprite.scale.x);
	}

	private float GetPixelToUnityUnitsRatio()
	{
		float startPos = transform.position.x;

		float distanceToTravel = endPositon - startPos; 

		return distanceToTravel / tiledSprite.dimensions.x;
	}

}
