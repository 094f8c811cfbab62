/// <summary>
/// Segment groups of a SegmentPrefabCollection; the number is the index into its objects array, in
/// the order of AssetCollectionUtility.SegmentGroupNames. Blockage is 3, the segmentType that
/// LevelGenerator reads as the blockage, and Chest is 4, where the chest pools live.
/// </summary>
public enum SegmentCollection
{
	Easy = 0,
	Medium = 1,
	Hard = 2,
	Blockage = 3,
	Chest = 4
}
