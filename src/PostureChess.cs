using System.Collections.Generic;

/// <summary>
/// The puzzle levels, each a red-to-move mate in one. A level is a list of records of four:
/// piece (0 general, 1 advisor, 2 elephant, 3 horse, 4 chariot, 5 cannon, 6 soldier), column,
/// row (row 0 is red's home row) and side (0 red, 1 blue).
/// </summary>
public static class PostureChess
{
    static List<int[]>[] chapters = new List<int[]>[]
    {
        new List<int[]>
        {
            // Chariot (8,6) to (5,6); the red general holds file 4.
            new int[] { 0, 4, 0, 0, 1, 3, 0, 0, 1, 5, 0, 0, 4, 8, 6, 0, 6, 2, 5, 0,
                0, 5, 9, 1, 1, 3, 9, 1, 2, 2, 9, 1, 3, 1, 7, 1, 6, 0, 6, 1, 6, 6, 3, 1 },
            // Horse (2,5) to (3,7); the soldier holds (4,8).
            new int[] { 0, 3, 0, 0, 1, 4, 1, 0, 3, 2, 5, 0, 6, 4, 7, 0, 2, 4, 2, 0,
                0, 4, 9, 1, 1, 3, 9, 1, 1, 5, 9, 1, 2, 6, 9, 1, 4, 0, 9, 1, 6, 2, 4, 1 },
        },
        new List<int[]>
        {
            // Cannon (1,3) to (4,3), behind the other cannon.
            new int[] { 0, 5, 0, 0, 5, 4, 5, 0, 5, 1, 3, 0, 1, 4, 1, 0, 6, 8, 5, 0,
                0, 4, 9, 1, 1, 3, 9, 1, 1, 5, 9, 1, 2, 2, 9, 1, 4, 8, 9, 1, 6, 0, 5, 1 },
            // Soldier (3,7) to (3,8), guarded by the horse; the red general holds file 4.
            new int[] { 0, 4, 0, 0, 6, 3, 7, 0, 3, 1, 7, 0, 2, 2, 0, 0,
                0, 3, 9, 1, 1, 5, 9, 1, 2, 6, 9, 1, 4, 7, 2, 1, 6, 1, 3, 1 },
        },
        new List<int[]>
        {
            // Cannon (1,5) to (4,5), behind the horse.
            new int[] { 0, 3, 0, 0, 1, 4, 1, 0, 3, 4, 7, 0, 5, 1, 5, 0, 4, 8, 1, 0, 6, 6, 6, 0,
                0, 4, 9, 1, 2, 2, 9, 1, 2, 6, 9, 1, 4, 0, 7, 1, 5, 7, 7, 1, 6, 3, 4, 1 },
            // Chariot (8,3) to (8,9); the horse holds (5,8).
            new int[] { 0, 4, 0, 0, 1, 3, 0, 0, 3, 7, 7, 0, 4, 8, 3, 0, 6, 2, 6, 0,
                0, 5, 9, 1, 1, 4, 8, 1, 1, 3, 9, 1, 2, 2, 9, 1, 4, 1, 2, 1, 6, 6, 3, 1 },
        },
        new List<int[]>
        {
            // Horse (4,5) to (3,7): double check with the chariot behind it.
            new int[] { 0, 5, 0, 0, 1, 4, 1, 0, 4, 4, 2, 0, 3, 4, 5, 0, 6, 0, 5, 0,
                0, 4, 9, 1, 1, 3, 9, 1, 1, 5, 9, 1, 4, 0, 7, 1, 3, 5, 8, 1, 2, 6, 9, 1, 6, 8, 4, 1 },
            // Elephant (2,0) to (4,2), a screen for the cannon.
            new int[] { 0, 4, 0, 0, 1, 3, 0, 0, 1, 5, 0, 0, 5, 4, 1, 0, 2, 2, 0, 0, 2, 8, 2, 0,
                6, 3, 8, 0, 3, 1, 5, 0,
                0, 4, 9, 1, 4, 3, 9, 1, 5, 5, 9, 1, 2, 0, 7, 1, 6, 2, 4, 1, 3, 7, 9, 1 },
        },
    };

    /// <summary>
    /// The levels of the chapter selected in GameData.
    /// </summary>
    public static List<int[]> CurrentChapter
    {
        get { return chapters[GameData.GetData().selectingChapter]; }
    }

    public static int[] GetData(int chapter, int level)
    {
        if (chapter < 0 || chapter >= chapters.Length || level < 0 || level >= chapters[chapter].Count)
        {
            return null;
        }
        return chapters[chapter][level];
    }
}
