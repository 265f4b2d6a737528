/*
 * Packs a move into one int with one byte per coordinate, unpacks it again, and reads one column
 * of a 2D array.
 */
using System.Collections.Generic;

public static class GB
{
    /// <summary>
    /// For example (1, 2, 3, 4) gives 0x01020304; each coordinate must fit in 0 to 255 or it spills
    /// into the next byte.
    /// </summary>
    public static int ChessMoveToInt(int x1, int y1, int x2, int y2)
    {
        int mv = 0;
        mv |= x1 << 24;
        mv |= y1 << 16;
        mv |= x2 << 8;
        mv |= y2;
        return mv;
    }
    public static void IntToChessPoint(int move, out int x1, out int y1, out int x2, out int y2)
    {
        x1 = (ushort)(move >> 24);
        y1 = (ushort)((move & 0x00ff0000) >> 16);
        x2 = (ushort)((move & 0x0000ff00) >> 8);
        y2 = (ushort)(move & 0x000000ff);
    }
    /// <summary>
    /// Walks the first dimension with the second index fixed at row.
    /// </summary>
    public static IEnumerable<T> SliceRow<T>(this T[,] array, int row)
    {
        for (int i = 0; i < array.GetLength(0); i++)
            yield return array[i, row];
    }
}
