/*
 * Asset describing one puzzle: the prize sprite, the two door backgrounds and the slot
 * definitions. Slots that are not static are the ones the player must fill from the dock.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PuzzleDef : ScriptableObject
{
	public string prizeSpriteName;
	public PuzzleBackgroundDef leftBackground;
	public PuzzleBackgroundDef rightBackground;

	public PuzzleSlotDef[] puzzleSlots;

	/// <summary>
	/// Counts non-static slots. An empty slot array gives 0.
	/// </summary>
	public int GemsRequiredInDock()
	{
		int count = 0;
		for( int i = 0; i < puzzleSlots.Length; i++ )
		{
			if( !puzzleSlots[i].jewelIsStatic )
				count++;
		}
		return count;
	}

	/// <summary>
	/// Returns the jewel types in slot order, keeping duplicates, so two slots of the same type
	/// yield two entries.
	/// </summary>
	public JewelType[] GetPuzzleJewels()
	{
		JewelTypeCollection jewelCollection = PuzzleJewelHelper.GetJewelCollection();
		List<JewelType> puzzleJewels = new List<JewelType>();
		// get each jewel that isnt a static type, the player wont need to guess this one
		for( int i = 0; i < puzzleSlots.Length; i++ )
		{
			if( !puzzleSlots[i].jewelIsStatic )
				puzzleJewels.Add( jewelCollection.GetJewelType( puzzleSlots[i].typeId ) );
		}
		return puzzleJewels.ToArray();
	}
}
