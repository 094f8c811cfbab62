/*
 * Keeps one lazily opened SQLite connection to a file in Unity's persistent data folder and hands
 * it out through DB. The first DB access while the connection is null does four things in order:
 * it opens the file, makes sure the tables exist, refills the JewelItem rows from the jewel
 * collection, and adds the indices. ClearGameData wipes PlayerPrefs and deletes the database file,
 * and the next DB access rebuilds everything from scratch.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using SQLite;

public class GameData
{
    /* Singleton */
    private static GameData sharedInstance;
    
	/* Database (lazy initialized) */
	private static SQLiteConnection db;
	
	/* Database Settings */
	private static string dbName = "GameData";
	
	
	/* Connection Management */
	/* Singleton */
	
	private static GameData SharedInstance {
		// Created on first use. It only serves as the receiver for CheckConnectionInternal; the
		// connection itself is static.
		get {
			if (sharedInstance == null) sharedInstance = new GameData();
			return sharedInstance;
		}	
	}
	
	private static bool IsConnectionOpen {
		get { return db != null; } 
	}
	
	public static SQLiteConnection DB {
		get {
			CheckConnection();
			return db;
		}
	}
	
	private static string DBPath {
		get {
			string databaseName = GameData.dbName;
			string fileExtension = Path.GetExtension(GameData.dbName);
			
			// The default dbName "GameData" has no extension, so the path ends in GameData.sqlite;
			// a name that already has an extension is kept as is.
			if (string.IsNullOrEmpty(fileExtension)) databaseName += ".sqlite";
			
			return Path.Combine(UnityEngine.Application.persistentDataPath, databaseName);
		}
	}
	
	private void CheckConnectionInternal() {
		if (!GameData.IsConnectionOpen) {
			OpenDatabase();
			// The tables must exist before CreateIndices adds indices on their columns.
			CreateTables();
			CreateIndices();
		}
	}
	
	private static void CheckConnection() {
		GameData.SharedInstance.CheckConnectionInternal();
	}

    ~GameData() {
        CloseDatabase();
    }


    public static void ClearGameData()
    {
		// Clear PlayerPrefs
		PlayerPrefs.DeleteAll();
		
		// Clear DB
		DeleteDatabase();
	}
	

	/* Database Management */
	
	private static void DeleteDatabase() {
		// Closing first sets db to null, so the next DB access reopens and recreates the file
		// instead of keeping a connection to the deleted one.
		GameData.CloseDatabase();
		
		// Delete file
		try {
			string filePath = GameData.DBPath;
			if (File.Exists(filePath)) File.Delete(filePath);
		} catch (IOException e) {
			// Only IOException is caught and logged; any other exception from the delete reaches
			// the caller.
			Debug.Log(e.ToString());
		}
	}
	
	private static void OpenDatabase() {
		if (GameData.IsConnectionOpen) GameData.db.Close();
		GameData.db = new SQLiteConnection(GameData.DBPath);
	}
	
	private static void CloseDatabase() {
		if (GameData.IsConnectionOpen) {
			GameData.db.Close();
			GameData.db = null;
		}
	}
	
	private static void CreateTables() {
		GameData.db.CreateTable<UProfile>();
        // JewelItem is dropped and recreated on every open, so its rows always mirror the current
        // jewel collection, while the other tables keep their rows.
        db.DropTable<JewelItem>();
        GameData.db.CreateTable<JewelItem>();
        GameData.db.CreateTable<CollectedJewelItem>();
        GameData.db.CreateTable<BlockageFirstTime>();

        CreateJewelData();
	}
	
	private static void CreateIndices() {
		// This unique index allows at most one UProfile row per SlotId, so inserting a second row
		// for the same slot fails.
		GameData.db.CreateIndex<UProfile>(p => p.SlotId, true);
		GameData.db.CreateIndex<CollectedJewelItem>(p => p.UProfileId, false);
		GameData.db.CreateIndex<CollectedJewelItem>(p => p.JewelId, false);
    }

    private static void CreateJewelData()
    {
        JewelTypeCollection collection = PuzzleJewelHelper.GetJewelCollection();
        List<JewelItem> jewelItems = new List<JewelItem>();
        for (int i = 0; i < collection.jewels.Length; i++)
        {
            jewelItems.Add(new JewelItem() { Id = collection.jewels[i].id, Description = collection.jewels[i].name });
        }
        db.InsertAll(jewelItems);
    }
}
