/*
 * Builds the two-door puzzle box from a PuzzleDef and reports when the box is finished. LoadPuzzle
 * picks the door artwork, places the two door backgrounds and creates one JewelPuzzleSlot per slot
 * definition under a door pivot. Each slot calls back into OnJewelPlaced. That callback plays a
 * sound and, once every non-static slot holds a jewel, marks the puzzle complete exactly once and
 * tells the scene controller. The two attract methods briefly scale a door's slots up and back.
 * The outline properties let callers ask whether any empty player slot is still waiting, with or
 * without a guide.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleBoxController : MonoBehaviour
{
	public GameObject leftDoorPivot;
	public GameObject rightDoorPivot;
	public tk2dSprite leftDoorSprite;
	public tk2dSprite rightDoorSprite;
	public SpriteRenderer leftDoorBackgroundSprite;
	public SpriteRenderer rightDoorBackgroundSprite;
    public GameObject slotParticlesPrefab;

	public float slotAttractScaleBy = 1.0f;

	private JewelTypeCollection jewelTypes;
	private List<JewelPuzzleSlot> currentPuzzleSlots;

	private bool puzzleComplete;

	private PuzzleBoxSceneController puzzleSceneController;

	private PuzzleBoxMaker puzzleBoxMakerInstance;

	/// <summary>
	/// True while at least one slot the player must fill is still empty and shows its jewel guide;
	/// static slots and filled slots are ignored.
	/// </summary>
	public bool HasSlotsWithOutlines
	{
		get
		{
			for( int i = 0; i < currentPuzzleSlots.Count; i++ )
			{
				if( !currentPuzzleSlots[i].isStaticJewel && !currentPuzzleSlots[i].isHoldingJewel && currentPuzzleSlots[i].showJewelGuide )
					return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Mirror of HasSlotsWithOutlines: true while an empty, non-static slot has no guide. Both
	/// properties read currentPuzzleSlots, so they need LoadPuzzle to have run.
	/// </summary>
	public bool HasSlotsWithNoOutlines
	{
		get
		{
			for( int i = 0; i < currentPuzzleSlots.Count; i++ )
			{
				if( !currentPuzzleSlots[i].isStaticJewel && !currentPuzzleSlots[i].isHoldingJewel && !currentPuzzleSlots[i].showJewelGuide )
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Caches the scene controller used by OnPuzzleComplete and the jewel type collection that
	/// CreateJewelPuzzleSlots resolves type ids against.
	/// </summary>
	void Awake()
	{
		puzzleSceneController = GameObject.FindObjectOfType<PuzzleBoxSceneController>();
		jewelTypes = PuzzleJewelHelper.GetJewelCollection();
	}

	public void LoadPuzzle( PuzzleDef puzzleDef )
	{
		// Cycles the box art through three variants by puzzle id. For example, id 7 gives 7 % 3 +
		// 1 = 2, which selects "puzzle_scene_box02_door_L/R".
		SetupPuzzleBoxSprites( ProfileManager.ActiveProfile.PuzzleId % 3 + 1 );
		SetupBackgroundObject( leftDoorBackgroundSprite, puzzleDef.leftBackground );
		SetupBackgroundObject( rightDoorBackgroundSprite, puzzleDef.rightBackground );
		CreateJewelPuzzleSlots( puzzleDef.puzzleSlots );
		// The completion flag is reset only after the new slots exist, so OnJewelPlaced can fire
		// again for the new puzzle.
		puzzleComplete = false;
	}

	/// <summary>
	/// Replaces the slot list with a fresh one. Any slots from a previous puzzle must already have
	/// been removed through ClearPuzzleJewels.
	/// </summary>
	private void CreateJewelPuzzleSlots( PuzzleSlotDef[] jewels )
	{
		currentPuzzleSlots = new List<JewelPuzzleSlot>();
		for( int i = 0; i < jewels.Length; i++ )
		{
			GameObject go = new GameObject( "JewelPuzzleSlot" );
			// Slots with x > 0 go under the left pivot and all others, including x == 0, go under
			// the right. The lines that follow overwrite the local transform, so the def values
			// are relative to the chosen pivot.
			go.transform.SetParent( ( jewels[i].position.x > 0.0f ) ? leftDoorPivot.transform : rightDoorPivot.transform, true );
			go.transform.localPosition = jewels[i].position;
			go.transform.localScale = jewels[i].scale;
			go.transform.localRotation = Quaternion.Euler( jewels[i].rotation );
			JewelPuzzleSlot slot = go.AddComponent<JewelPuzzleSlot>();
			slot.showJewelGuide = jewels[i].showJewelGuide;
			slot.isStaticJewel = jewels[i].jewelIsStatic;
			slot.SpawnWithType( jewelTypes.GetJewelType( jewels[i].typeId ) );
			// Every slot reports placements to this controller, which is how completion gets
			// checked.
			slot.OnJewelPlaced += OnJewelPlaced;
			slot.slotParticlesPrefab = slotParticlesPrefab;
			currentPuzzleSlots.Add( slot );
		}
	}

	private void SetupPuzzleBoxSprites( int spriteIndex )
	{
		// The clamp keeps the sprite name within the three variants even for a negative puzzle id.
		// For example, -1 % 3 + 1 = 0 is clamped to 1.
		spriteIndex = Mathf.Clamp( spriteIndex, 1, 3);
		leftDoorSprite.SetSprite( "puzzle_scene_box" + spriteIndex.ToString( "00" ) + "_door_L" );
		rightDoorSprite.SetSprite( "puzzle_scene_box" + spriteIndex.ToString( "00" ) + "_door_R" );
	}

	private void SetupBackgroundObject( tk2dSprite sprite, PuzzleBackgroundDef backgroundDef )
	{
		sprite.transform.localPosition = backgroundDef.position;
		sprite.transform.localRotation = Quaternion.Euler( backgroundDef.rotation );
		sprite.transform.localScale = backgroundDef.scale;
		// Loads the sprite collection from Resources at the def's path and selects the named
		// sprite within it.
		sprite.SetSprite( Resources.Load<tk2dSpriteCollectionData>( backgroundDef.spriteCollectionPath ), backgroundDef.spriteName);
	}

	private void SetupBackgroundObject( SpriteRenderer sprite, PuzzleBackgroundDef backgroundDef )
	{
		sprite.transform.localPosition = backgroundDef.position;
		sprite.transform.localRotation = Quaternion.Euler( backgroundDef.rotation );
		Vector3 scale = backgroundDef.scale;
		string spriteName = backgroundDef.spriteName;
		// On the "1x" platform the sprite is loaded from a "1x/" subfolder and its scale is
		// doubled, keeping the same on-screen size as the default art.
		if( tk2dSystem.CurrentPlatform == "1x" )
		{
			spriteName = "1x/" + spriteName;
			scale *= 2.0f;
		}
		sprite.transform.localScale = scale;
		sprite.sprite = Resources.Load<Sprite>( spriteName );
	}

	public void PlayLeftJewelsAttract()
	{
		// Only slots parented under the left pivot are affected, matching the side chosen in
		// CreateJewelPuzzleSlots.
		JewelPuzzleSlot[] slots = leftDoorPivot.GetComponentsInChildren<JewelPuzzleSlot>();
		Vector3 currentScale = Vector3.one;

		for( int i = 0; i < slots.Length; i++ )
		{
			// The scale is captured before tweening so the second tween can return the slot to it.
			// For example, with slotAttractScaleBy 1.2 and scale 0.5, the slot grows to 0.6 over
			// 1s, then after a 1.05s delay eases back to 0.5.
			currentScale = slots[i].transform.localScale;
			iTween.ScaleBy( slots[i].gameObject, new Vector3(slotAttractScaleBy,slotAttractScaleBy,slotAttractScaleBy), 1f );
			iTween.ScaleTo( slots[i].gameObject, iTween.Hash( "scale", new Vector3(currentScale.x,currentScale.y,currentScale.z), "time", 1f, "delay", 1.05f ) ); 
		}
	}

	public void PlayRightJewelsAttract()
	{
		// Same pulse as PlayLeftJewelsAttract, applied to the slots under the right door pivot.
		JewelPuzzleSlot[] slots = rightDoorPivot.GetComponentsInChildren<JewelPuzzleSlot>();
		Vector3 currentScale = Vector3.one;
		
		for( int i = 0; i < slots.Length; i++ )
		{
			currentScale = slots[i].transform.localScale;
			iTween.ScaleBy( slots[i].gameObject, new Vector3(slotAttractScaleBy,slotAttractScaleBy,slotAttractScaleBy), 1f );
			iTween.ScaleTo( slots[i].gameObject, iTween.Hash( "scale", new Vector3(currentScale.x,currentScale.y,currentScale.z), "time", 1f, "delay", 1.05f ) ); 
		}
	}
	
	/// <summary>
	/// Destroys every slot object and leaves the list null. LoadPuzzle must run again before the
	/// outline properties or OnJewelPlaced are used.
	/// </summary>
	public void ClearPuzzleJewels()
	{
		for( int i = 0; i < currentPuzzleSlots.Count; i++ )
		{
			GameObject.Destroy( currentPuzzleSlots[i].gameObject );
		}
		currentPuzzleSlots = null;
	}

	public void OnJewelPlaced()
	{
		// Guards against a second completion when placements arrive after the puzzle is already
		// done.
		if( puzzleComplete )
			return;

		// check if all the jewels have been placed
		bool allJewelsPlaced = true;
		foreach( JewelPuzzleSlot slot in currentPuzzleSlots )
		{
			if( !slot.isHoldingJewel && !slot.isStaticJewel ) 
			{
				allJewelsPlaced = false;
				break;
			}
		}
		
		// The sound plays on every accepted placement, including the one that completes the
		// puzzle.
		AudioManager.Play( "correct_slot_sfx" );
		if( allJewelsPlaced )
		{
			OnPuzzleComplete();
		}
	}

	private void OnPuzzleComplete()
	{
		puzzleComplete = true;

		// tell the controller we are complete
		puzzleSceneController.OnPuzzleComplete();
	}
}
