using UnityEngine;

public class PuzzleJewelHelper : MonoBehaviour
{
  private const string jewelCollectionPath = "PuzzleGeneration/JewelTypes";
  private const string puzzleCollectionPath = "PuzzleGeneration/Puzzles/PuzzleCollection";
  private const string puzzlePath = "PuzzleGeneration/Puzzles/";
  private const string fullPuzzlePath = "Assets/Resources/PuzzleGeneration/Puzzles";

  /// <summary>
  /// Cached for the process lifetime; UnloadStaticReferences drops them so the next access reloads
  /// from Resources.
  /// </summary>
  private static JewelTypeCollection jewelTypes = null;
  private static AssetCollection puzzleCollection = null;

  public static void UnloadStaticReferences()
  {
    jewelTypes = null;
    puzzleCollection = null;
  }

  public static void LoadJewelCollection()
  {
    jewelTypes = Resources.Load<JewelTypeCollection>(jewelCollectionPath);
  }

  public static void LoadPuzzleCollection()
  {
    puzzleCollection = Resources.Load<AssetCollection>(puzzleCollectionPath);
  }

  public static JewelTypeCollection GetJewelCollection()
  {
    if (jewelTypes == null)
      LoadJewelCollection();

    return PuzzleJewelHelper.jewelTypes;
  }

  /// <summary>
  /// Returns the current puzzle def based on the active profile's puzzle id.
  /// We need to do a range check because puzzle IDs are advanced when you complete a puzzle, but if all puzzles are complete
  /// the id should no longer increase, thus we need to check if we're currently trying to get a puzzle that doesn't exist
  /// </summary>
  /// <returns></returns>
  public static PuzzleDef GetCurrentPuzzleDef()
  {
    int puzzleId = ProfileManager.ActiveProfile.PuzzleId;
    if (puzzleId < 0)
    {
      ProfileManager.ActiveProfile.PuzzleId = 0;
      return LoadPuzzleDef(0);
    }
    else if (puzzleId < GetPuzzleDefCount())
      return LoadPuzzleDef(puzzleId);
    else
    {
      // With 10 puzzles and PuzzleId 12, this loads index 9, the last puzzle.
      puzzleId = GetPuzzleDefCount() - 1;
      return LoadPuzzleDef(puzzleId);
    }
      
  }

  public static int GetPuzzleDefCount()
  {
    if (puzzleCollection == null)
      LoadPuzzleCollection();

    // Throws if the collection asset fails to load, since Resources.Load then leaves it null.
    return puzzleCollection.assets.Length;
  }

  public static PuzzleDef LoadPuzzleDef(int puzzleNumber)
  {
    if (puzzleCollection == null)
      LoadPuzzleCollection();

    // Only the upper bound is clamped here; a negative number is passed through to LoadAsset.
    if (puzzleNumber >= GetPuzzleDefCount())
      puzzleNumber = GetPuzzleDefCount() - 1;

    return puzzleCollection.LoadAsset<PuzzleDef>(puzzleNumber);
  }

  public static int GetCurrentPuzzleJewelCount()
  {
    return GetCurrentPuzzleDef().GetPuzzleJewels().Length;
  }
}
