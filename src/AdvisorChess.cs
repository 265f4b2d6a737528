using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An advisor moves exactly one point diagonally and never leaves the palace, columns 3 to 5.
/// </summary>
public class AdvisorChess : Chess
{
    Vector2[] target = new Vector2[4] { new Vector2(-1, -1), new Vector2(1, -1),
        new Vector2(-1, 1), new Vector2(1, 1) };
    public override List<Vector2> GetMovablePoint(Chess[,] tempMatrix)
    {
        List<Vector2> points = new List<Vector2>();
        Chess[,] chessMatrix = tempMatrix;
        byte x = chessModel.x;
        byte y = chessModel.y;
        // Rows 0 to 2 in the lower palace, 7 to 9 in the upper one.
        int maxY = 2;
        int minY = 0;
        if (y > 4)
        {
            maxY = 9;
            minY = 7;
        }
        foreach (Vector2 point in target)
        {
            int px = x + (int)point.x;
            int py = y + (int)point.y;
            if (px < 3 || px > 5 || py < minY || py > maxY)
            {
                continue;
            }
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
