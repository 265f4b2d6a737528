/*
 * Lists elephant moves: four diagonal jumps of two squares, each blocked if the midpoint square is
 * occupied. Rows are limited to 0–5 when the piece stands at row 4 or below, and to 4–9 otherwise.
 * A target is added if it is empty or holds a piece of the other group.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElephantChess : Chess
{
    Vector2[] target = new Vector2[4] { new Vector2(-2, -2), new Vector2(2, -2),
        new Vector2(-2, 2), new Vector2(2, 2) };
    public override List<Vector2> GetMovablePoint(Chess[,] tempMatrix)
    {
        List<Vector2> points = new List<Vector2>();
        Chess[,] chessMatrix = tempMatrix;
        byte x = chessModel.x;
        byte y = chessModel.y;
        int maxY = 5;
        int minY = 0;
        if (y > 4)
        {
            maxY = 9;
            minY = 4;
        }
        foreach (Vector2 point in target)
        {
            if (x + point.x < 0 || x + point.x >= 9 || y + point.y < minY || y + point.y > maxY)
            {
                continue;
            }
            // Halving the offset gives the midpoint; for example, (2, -2) from (4, 4) checks
            // square (5, 3).
            int tempX = (int)(x + point.x / 2);
            int tempY = (int)(y + point.y / 2);
            if (chessMatrix[tempY, tempX] != null)
            {
                continue;
            }
            int px = x + (int)point.x;
            int py = y + (int)point.y;
            if (chessMatrix[py, px] == null)
            {
                points.Add(new Vector2(px, py));
            }
            else
            {
                if (chessMatrix[py, px].chessGroup != chessGroup)
                {
                    points.Add(new Vector2(px, py));
                }
            }
        }
        return points;
    }
}
