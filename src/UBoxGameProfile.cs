/*
 * SQLite row types: user profiles with first-play flags and slot and puzzle ids, collected jewels
 * with a profile id, and jewel definitions keyed by string id.
 */
using SQLite;

public class UProfile
{
	[AutoIncrement, PrimaryKey]
	public int Id{get;set;}
	/// <summary>
	/// Limits the name column to 10 characters.
	/// </summary>
	[MaxLength(10)]
	public string Name{get;set;}

	public bool IsHubSceneFirstPlay{get;set;}
	public bool IsFlyingGameFirstPlay{get;set;}
	public bool IsCollectedAllJewelsFirstTime{get;set;}
	
	public bool IsJewelBoxGameFirstPlay{get;set;}
	public bool IsJewelBoxGameFirstNoShapeOutlines{get;set;}
	
	public bool IsPrizeGalleryFirstPlay{get;set;}
	
	public int SlotId{get;set;}
	public int PuzzelId{get;set;}
	
	public bool HasCompletedAllPuzzleBoxes{get;set;}
}

public class CollectedJewelItem
{
	/// <summary>
	/// The auto-incremented key lets one profile hold many rows, including repeats of the same
	/// JewelId.
	/// </summary>
	[PrimaryKey, AutoIncrement]
	public int Id{get;set;}
	public int UProfileId{get;set;}

	public string JewelId{get;set;}
}

public class JewelItem
{
	[PrimaryKey]
	public string Id{get;set;}

	[MaxLength(20)]
	public string Description{get;set;}
}
