/*
 * Lists chariot destinations by scanning outward in four directions along its row and column on
 * the 10-row by 9-column matrix indexed [row, column]. Each scan adds empty squares until the
 * first piece. That piece is added when it belongs to the other group, and the scan stops there
 * either way.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChariotChess : Chess
{
    public override List<Vector2> GetMovablePoint(Chess[,] tempMatrix)
    {
        List<Vector2> points = new List<Vector2>();
        Chess[,] chessMatrix = tempMatrix;
        byte x = chessModel.x;
        byte y = chessModel.y;
        // The upper bound of 10 is the row count and the bound of 9 in the last loop is the column
        // count, so no scan leaves the matrix.
        for (int yOffset = y + 1; yOffset < 10; yOffset++)
        {
            if (chessMatrix[yOffset, x] == null)
            {
                points.Add(new Vector2(x, yOffset));
            }
            else
            {
                // A piece of the same group blocks without being added; for example, from row 0
                // with an own piece at row 3, only rows 1 and 2 are returned.
                if (chessMatrix[yOffset, x].chessGroup != chessGroup)
                { points.Add(new Vector2(x, yOffset)); }
                break;
            }
        }
        for (int yOffset = y - 1; yOffset >= 0; yOffset--)
        {
            if (chessMatrix[yOffset, x] == null)
            {
                points.Add(new Vector2(x, yOffset));
            }
            else
            {
                if (chessMatrix[yOffset, x].chessGroup != chessGroup)
                { points.Add(new Vector2(x, yOffset)); }
                break;
            }
        }
        for (int xOffset = x - 1; xOffset >= 0; xOffset--)
        {
            if (chessMatrix[y, xOffset] == null)
            {
                points.Add(new Vector2(xOffset, y));
            }
            else
            {
                if (chessMatrix[y, xOffset].chessGroup != chessGroup)
                { points.Add(new Vector2(xOffset, y)); }
                break;
            }
        }
        for (int xOffset = x + 1; xOffset < 9; xOffset++)
        {
            if (chessMatrix[y, xOffset] == null)
            {
                points.Add(new Vector2(xOffset, y));
            }
            else
            {
                if (chessMatrix[y, xOffset].chessGroup != chessGroup)
                { points.Add(new Vector2(xOffset, y)); }
                break;
            }
        }
        return points;
    }
    /// <summary>
    /// Returns true for any square, like the base class.
    /// </summary>
    public override bool IsMoveable(int x, int y)
    {
        return true;
    }
}
