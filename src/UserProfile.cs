/*
 * Wraps one stored UProfile row looked up by save slot, with setters that mark the entity dirty,
 * plus jewel and blockage bookkeeping. Collected jewels are CollectedJewelItem rows for the
 * profile. The table is topped up to jewelLimit rows with placeholders whose JewelId is the
 * padding string, so each collect removes placeholders, inserts real rows, then refills.
 * Per-blockage first-time flags live in PlayerPrefs under keys built from the profile id and
 * blockage id. ClearData removes those keys for four puzzle types before the base clear.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

public class UserProfile : DBEntity<UProfile>
{
    public static int characterLimit = 6;
    public const int jewelLimit = 6;

    /// <summary>
    /// Placeholder JewelId that marks an empty jewel slot; GetCollectedJewels skips rows carrying
    /// it.
    /// </summary>
    protected const string padding = "00000000-0000-0000-0000-000000000000";
    protected const string BLOCKAGE_FIRST_TIME_KEY = "{0}_BlockageFirstTime_{1}"; // {0} = user profile id; {1} = blockage unique ID.

    /// <summary>
    /// When no row exists for the slot, CreateData builds one with every first-play flag set, and
    /// placeholder jewel rows are added.
    /// </summary>
    public UserProfile(int id, string name = null, int puzzleId = 0)
    {
        data = GetProfileData(id);

        if (data == null)
        {
            CreateData(id, name, puzzleId);
            AddJewelPadding();
        }
    }

    public int Id
    {
        // Returns the slot number, not data.Id, which the jewel rows and PlayerPrefs keys use.
        get { return data.SlotId; }
    }

    public string Name
    {
        get { return data.Name; }
        // Longer names are cut to characterLimit, so with the limit of 6, "Butterfly" is stored as
        // "Butter"; a null value throws on Length.
        set { data.Name = value.Length <= characterLimit ? value : value.Substring(0, characterLimit); SetDirty(); }
    }

    public bool IsHubSceneFirstPlay
    {
        get { return data.IsHubSceneFirstPlay; }
        set { data.IsHubSceneFirstPlay = value; SetDirty(); }
    }

    public bool IsFlyingGameFirstPlay
    {
        get { return data.IsFlyingGameFirstPlay; }
        set { data.IsFlyingGameFirstPlay = value; SetDirty(); }
    }

    public bool IsCollectedAllJewelsFirstTime
    {
        get { return data.IsCollectedAllJewelsFirstTime; }
        set { data.IsCollectedAllJewelsFirstTime = value; SetDirty(); }
    }

    public bool IsJewelBoxGameFirstPlay
    {
        get { return data.IsJewelBoxGameFirstPlay; }
        set { data.IsJewelBoxGameFirstPlay = value; SetDirty(); }
    }

    public bool IsJewelBoxGameFirstNoShapeOutlines
    {
        get { return data.IsJewelBoxGameFirstNoShapeOutlines; }
        set { data.IsJewelBoxGameFirstNoShapeOutlines = value; SetDirty(); }
    }

    public bool IsPrizeGalleryFirstPlay
    {
        get { return data.IsPrizeGalleryFirstPlay; }
        set { data.IsPrizeGalleryFirstPlay = value; SetDirty(); }
    }

    public int PuzzleId
    {
        get { return data.PuzzelId; }
        set { data.PuzzelId = value; SetDirty(); }
    }

	public bool HasCompletedAllPuzzleBoxes
	{
		get { return data.HasCompletedAllPuzzleBoxes; }
		set { data.HasCompletedAllPuzzleBoxes = value; SetDirty(); }
	}

    public static UProfile GetProfileData(int slotId)
    {
        // The constructor treats a null result as no profile for that slot.
        return GameData.DB.Find<UProfile>(p => p.SlotId == slotId);
    }

    public override void ClearData()
    {
        // Clear blockage first time entries as well.
        string[] puzzleTypes = new [] { "palace", "market", "beach", "stargarden"};
        string key = string.Empty;

        for (int i = 0; i < puzzleTypes.Length; i++)
        {
            // Only these four types are cleared; keys for any other blockage id stay in
            // PlayerPrefs.
            key = string.Format(BLOCKAGE_FIRST_TIME_KEY, data.Id, puzzleTypes[i]);
            PlayerPrefs.DeleteKey(key);
        }

        base.ClearData();
    }

    private void CreateData(int slotId, string name, int puzzleId)
    {
        UProfile data = new UProfile();
        data.SlotId = slotId;
        data.Name = name;
        data.IsHubSceneFirstPlay = true;
        data.IsFlyingGameFirstPlay = true;
        data.IsCollectedAllJewelsFirstTime = true;
        data.IsJewelBoxGameFirstPlay = true;
        data.IsJewelBoxGameFirstNoShapeOutlines = true;
        data.IsPrizeGalleryFirstPlay = true;
        data.PuzzelId = puzzleId;
		data.HasCompletedAllPuzzleBoxes = false;

        CreateData(data);
    }

    public List<JewelType> GetCollectedJewels()
    {
        int dataId = data.Id;
        var collectedJewelItems = GameData.DB.Table<CollectedJewelItem>().Where(i => i.UProfileId == dataId).ToList();
        List<JewelType> jewels = new List<JewelType>();

        JewelTypeCollection jewelLibrary = PuzzleJewelHelper.GetJewelCollection();
        // Placeholder rows are skipped, so the list can hold fewer than jewelLimit entries; each
        // real id is resolved through the jewel collection.
        for (int i = 0; i < collectedJewelItems.Count; i++)
            if (collectedJewelItems[i].JewelId != padding)
                jewels.Add(jewelLibrary.GetJewelType(collectedJewelItems[i].JewelId));

        return jewels;
    }

    public JewelType[] SpawnableJewels()
    {
        return PuzzleJewelHelper.LoadPuzzleDef(PuzzleId).GetPuzzleJewels();
    }

    public void CollectJewel(JewelType jewelType)
    {
        ClearJewelPadding();
        // First throws when no JewelItem matches the id, and the placeholders removed above are
        // then not put back.
        var jewelItem = GameData.DB.Table<JewelItem>().First(i => i.Id == jewelType.id);

        var collectedJewelItem = new CollectedJewelItem()
        {
            UProfileId = data.Id,
            JewelId = jewelItem.Id
        };

        GameData.DB.Insert(collectedJewelItem);
        SetDirty();
        AddJewelPadding();
    }

    public void CollectJewels(JewelType[] jewelTypes)
    {
        ClearJewelPadding();
        var collectedJewelItems = new List<CollectedJewelItem>();
        int uProfileId = data.Id;

        for (int i = 0; i < jewelTypes.Length; i++)
        {
            var jewelId = jewelTypes[i].id;
            var jewelItem = GameData.DB.Table<JewelItem>().First(j => j.Id == jewelId);
            collectedJewelItems.Add(new CollectedJewelItem
            {
                UProfileId = uProfileId,
                JewelId = jewelItem.Id
            });
        }

        // All rows go in one InsertAll call after every id has been looked up, so a missing id
        // stops the batch before anything is inserted.
        GameData.DB.InsertAll(collectedJewelItems);
        AddJewelPadding();
    }

    public void ClearCollectedJewelList()
    {
        int dataId = data.Id;
        var collectedJewelItems = GameData.DB.Table<CollectedJewelItem>().Where(i => i.UProfileId == dataId).ToList();
        if (collectedJewelItems.Count() > 0)
        {
            foreach (var item in collectedJewelItems)
                GameData.DB.Delete(item);
        }
        collectedJewelItems = null;
        // Every row was deleted, so this inserts a full jewelLimit of placeholders.
        AddJewelPadding();
    }

    protected void AddJewelPadding()
    {
        var paddings = new List<CollectedJewelItem>();

        // Real and placeholder rows are counted together: with 4 rows and jewelLimit 6, two
        // placeholders are added, and with 6 or more, none are.
        int listCount = GameData.DB.Table<CollectedJewelItem>().Where(i => i.UProfileId == data.Id).ToList().Count;

        for (int i = listCount; i < jewelLimit; i++)
        {
            paddings.Add(new CollectedJewelItem
            {
                UProfileId = data.Id,
                JewelId = padding
            });
        }
        GameData.DB.InsertAll(paddings);
    }

    protected void ClearJewelPadding()
    {
        int dataId = data.Id;
        var collectedJewelItems = GameData.DB.Table<CollectedJewelItem>().Where(i => i.UProfileId == dataId).ToList();
        if (collectedJewelItems.Count() > 0)
        {
            for (int i = 0; i < collectedJewelItems.Count; i++)
            {
                // Only placeholder rows are deleted; real collected jewels stay.
                if (collectedJewelItems[i].JewelId == padding)
                {
                    GameData.DB.Delete(collectedJewelItems[i]);
                }
            }
        }
    }

    public void PrintCollectedJewels()
    {
        int dataId = data.Id;
        var collectedJewelItems = GameData.DB.Table<CollectedJewelItem>().Where(i => i.UProfileId == dataId).ToList();
        if (collectedJewelItems.Count() > 0)
        {
            for (int i = 0; i < collectedJewelItems.Count; i++)
            {
                Debug.Log(i + ": " + collectedJewelItems[i].JewelId);
            }
        }
    }

    public bool BlockageFirstTimeExists(string blockageId)
    {
        // For profile row id 3 and blockage "market", the key is "3_BlockageFirstTime_market".
        string key = string.Format(BLOCKAGE_FIRST_TIME_KEY, data.Id, blockageId);

        if (PlayerPrefs.HasKey(key))
            return true;
        else
            return false;
    }

    public bool GetBlockageFirstTime(string blockageId)
    {
        string key = string.Format(BLOCKAGE_FIRST_TIME_KEY, data.Id, blockageId);

        // A missing key counts as first time and is written as 1, so the next call finds it. A
        // later SetBlockageFirstTime(id, false) makes this return false.
        if (BlockageFirstTimeExists(blockageId))
            return PlayerPrefs.GetInt(key) == 1;
        else
        {
            // Create key entry for next time.
            SetBlockageFirstTime(blockageId, true);    
            return true;
        }
    }

    public void SetBlockageFirstTime(string blockageId, bool isFirstTime)
    {
        string key = string.Format(BLOCKAGE_FIRST_TIME_KEY, data.Id, blockageId);

        // Stored as 1 for true and 0 for false, which matches the == 1 test in
        // GetBlockageFirstTime.
        PlayerPrefs.SetInt(key, !isFirstTime ? 0 : 1);
    }
}
