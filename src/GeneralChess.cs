/*
 * Lists general moves: single orthogonal steps kept within columns 3–5 and within rows 0–2, or
 * rows 7–9 when the piece stands above row 4. It also scans the whole column in both directions,
 * and if the first piece met is a General, that square is added as a move. While isChecked is set,
 * FixedUpdate pulses the sprite between a red tint and white; otherwise it sets the color back to
 * white each tick.
 */
using System.Collections.Generic;
using UnityEngine;

public class GeneralChess : Chess
{
    [HideInInspector]
    public bool isChecked;

    float sumTime;
    int colorIndex;
    Color[] colr = { new Color(1, 124 / 255f, 124 / 255f), Color.white };
    public override List<Vector2> GetMovablePoint(Chess[,] tempMatrix)
    {
        List<Vector2> points = new List<Vector2>();
        Chess[,] chessMatrix = tempMatrix;
        byte x = chessModel.x;
        byte y = chessModel.y;
        int maxY = 3;
        int minY = 0;
        if (y > 4)
        {
            maxY = 10;
            minY = 7;
        }
        // The body always breaks, so only the adjacent square is examined, and only if it is below
        // maxY; maxY is exclusive, so 3 or 10 caps the step at row 2 or row 9.
        for (int yOffset = y + 1; yOffset < maxY; yOffset++)
        {
            if (chessMatrix[yOffset, x] == null)
            {
                points.Add(new Vector2(x, yOffset));
                break;
            }
            if (chessMatrix[yOffset, x].chessGroup != chessGroup)
            { points.Add(new Vector2(x, yOffset)); }
            break;
        }
        // This scan passes over empty squares and stops at the first piece in the column; a
        // General there is added whatever its group.
        for (int yOffset = y + 1; yOffset < 10; yOffset++)
        {
            if (chessMatrix[yOffset, x] != null)
            {
                if (chessMatrix[yOffset, x].chessType == ChessType.General)
                {
                    points.Add(new Vector2(x, yOffset));
                }
                break;
            }
        }
        for (int yOffset = y - 1; yOffset >= 0; yOffset--)
        {
            if (chessMatrix[yOffset, x] != null)
            {
                if (chessMatrix[yOffset, x].chessType == ChessType.General)
                {
                    points.Add(new Vector2(x, yOffset));
                }
                break;
            }
        }
        // minY is inclusive, so a general at row 7 in the upper half can still step down to row 7
        // but not below it.
        for (int yOffset = y - 1; yOffset >= minY; yOffset--)
        {
            if (chessMatrix[yOffset, x] == null)
            {
                points.Add(new Vector2(x, yOffset));
                break;
            }
            if (chessMatrix[yOffset, x].chessGroup != chessGroup)
            { points.Add(new Vector2(x, yOffset)); }
            break;
        }
        // Columns 3 and 5 are the inclusive side limits; from column 3, the leftward loop does not
        // run.
        for (int xOffset = x - 1; xOffset >= 3; xOffset--)
        {
            if (chessMatrix[y, xOffset] == null)
            {
                points.Add(new Vector2(xOffset, y));
                break;
            }
            if (chessMatrix[y, xOffset].chessGroup != chessGroup)
            { points.Add(new Vector2(xOffset, y)); }
            break;
        }
        for (int xOffset = x + 1; xOffset < 6; xOffset++)
        {
            if (chessMatrix[y, xOffset] == null)
            {
                points.Add(new Vector2(xOffset, y));
                break;
            }
            if (chessMatrix[y, xOffset].chessGroup != chessGroup)
            { points.Add(new Vector2(xOffset, y)); }
            break;
        }
        return points;
    }
    protected void FixedUpdate()
    {
        // The base slide and move-finish logic must run first, because this method replaces
        // Chess.FixedUpdate rather than extending it.
        base.FixedUpdate();
        if (isChecked)
        {
            // sumTime grows by 0.05 per tick, so each half-pulse lasts 20 ticks; the parity of
            // colorIndex swaps which color the Lerp starts from, so the color fades to red and
            // then back to white.
            if (sumTime >= 1)
            {
                colorIndex += 1;
                sumTime = 0;
            }
            int z = colorIndex % 2;
            int a = 0;
            if (z == 0) { a = 1; }
            chessImg.color = Color.Lerp(colr[a], colr[z], sumTime);
            sumTime += 0.05f;
        }
        else
        {
            chessImg.color = Color.white;
        }
    }
}
