/*
 * Lists soldier moves as single steps. Pieces of ChessOnline.meChessGroup step toward higher rows,
 * and pieces of the other group step toward lower rows. Sideways steps are added only once the
 * piece has crossed row 5 in its forward direction. Each step is added if the square is empty or
 * holds a piece of the other group.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoldierChess : Chess
{
    private bool PassedRiver;

    public override List<Vector2> GetMovablePoint(Chess[,] tempMatrix)
    {
        List<Vector2> points = new List<Vector2>();
        Chess[,] chessMatrix = tempMatrix;
        byte x = chessModel.x;
        byte y = chessModel.y;
        // Which way is forward depends on which group the local player controls, not on the
        // piece's own color.
        if (ChessOnline.instance.meChessGroup == chessGroup)
        {
            // The body always breaks, so only row y + 1 is examined.
            for (int yOffset = y + 1; yOffset < 10; yOffset++)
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
        }
        else
        {
            for (int yOffset = y - 1; yOffset >= 0; yOffset--)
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
        }

        // For example, a local soldier at row 5 or higher may step sideways, while an opposing
        // soldier may do so only at row 4 or lower.
        if ((y >= 5 && ChessOnline.instance.meChessGroup == chessGroup) ||
            (y < 5 && ChessOnline.instance.meChessGroup != chessGroup))
        {
            for (int xOffset = x - 1; xOffset >= 0; xOffset--)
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
            for (int xOffset = x + 1; xOffset < 9; xOffset++)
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
        }
        return points;
    }
}
