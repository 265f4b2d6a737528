/*
 * Lists the squares a cannon may move to on a board indexed as [row, column], with 10 rows and 9
 * columns, and returns them as Vector2(column, row). It scans outward from the piece in four
 * directions: up, down, left and right. Empty squares count as moves until the first piece is met,
 * and that piece acts as the screen. Past the screen, empty squares are skipped, and the next
 * piece ends the scan; it is added only if it belongs to the other group.
 */
using System.Collections.Generic;
using UnityEngine;

public class CannonChess : Chess
{
    public override List<Vector2> GetMovablePoint(Chess[,] tempMatrix)
    {
        List<Vector2> points = new List<Vector2>();
        Chess[,] chessMatrix = tempMatrix;
        byte x = chessModel.x;
        byte y = chessModel.y;

        // crossTarget turns true at the first occupied square, so later empty squares are not
        // added and the next occupied square ends this direction.
        bool crossTarget = false;
        for (int yOffset = y + 1; yOffset < 10; yOffset++)
        {
            if (chessMatrix[yOffset, x] == null)
            {
                if (!crossTarget)
                { points.Add(new Vector2(x, yOffset)); }
            }
            else
            {
                if (crossTarget)
                {
                    // For example, a cannon at column 4, row 2 with pieces at rows 5 and 7: rows 3
                    // and 4 are added, row 5 is the screen, row 6 is skipped, and row 7 is added
                    // only if it is an enemy.
                    if (chessMatrix[yOffset, x].chessGroup != chessGroup)
                    { points.Add(new Vector2(x, yOffset)); }
                    break;
                }
                crossTarget = true;
            }
        }
        // The flag must be reset here, or a screen found in the upward scan would also count for
        // the downward scan.
        crossTarget = false;
        for (int yOffset = y - 1; yOffset >= 0; yOffset--)
        {
            if (chessMatrix[yOffset, x] == null)
            {
                if (!crossTarget)
                { points.Add(new Vector2(x, yOffset)); }
            }
            else
            {
                if (crossTarget)
                {
                    if (chessMatrix[yOffset, x].chessGroup != chessGroup)
                    { points.Add(new Vector2(x, yOffset)); }
                    break;
                }
                crossTarget = true;
            }
        }
        crossTarget = false;
        for (int xOffset = x - 1; xOffset >= 0; xOffset--)
        {
            if (chessMatrix[y, xOffset] == null)
            {
                if (!crossTarget)
                { points.Add(new Vector2(xOffset, y)); }
            }
            else
            {
                if (crossTarget)
                {
                    if (chessMatrix[y, xOffset].chessGroup != chessGroup)
                    { points.Add(new Vector2(xOffset, y)); }
                    break;
                }
                crossTarget = true;
            }
        }
        crossTarget = false;
        for (int xOffset = x + 1; xOffset < 9; xOffset++)
        {
            if (chessMatrix[y, xOffset] == null)
            {
                if (!crossTarget)
                { points.Add(new Vector2(xOffset, y)); }
            }
            else
            {
                if (crossTarget)
                {
                    if (chessMatrix[y, xOffset].chessGroup != chessGroup)
                    { points.Add(new Vector2(xOffset, y)); }
                    break;
                }
                crossTarget = true;
            }
        }
        return points;
    }
}
