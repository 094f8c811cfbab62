/*
 * SQLite row keyed by blockage id, holding a profile id and a first-time flag.
 */
using UnityEngine;
using SQLite;

public class BlockageFirstTime
{
	[PrimaryKey]
	public string BlockageId{get;set;}
	public int UProfileId{get;set;}
	public bool IsFirstTime{get;set;}
}
