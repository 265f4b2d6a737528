/*
 * Lists horse moves. For each orthogonal leg step that stays on the 9-column by 10-row board and
 * lands on an empty square, it tries the two diagonal continuations stored in the matching row of
 * target. A continuation on the board is added when it is empty or holds a piece of the other
 * group.
 */
using System.Collections.Generic;
using UnityEngine;

public class HorseChess : Chess
{
    Vector2[] direct = new Vector2[4] { new Vector2(0, 1), new Vector2(0, -1), new Vector2(-1, 0), new Vector2(1, 0) };
    Vector2[,] target = new Vector2[4, 2] { { new Vector2(-1, 1), new Vector2(1, 1) },
                                            { new Vector2(-1, -1), new Vector2(1, -1) },
                                            { new Vector2(-1, 1), new Vector2(-1, -1) },
                                            { new Vector2(1, 1), new Vector2(1, -1) } };

    public override List<Vector2> GetMovablePoint(Chess[,] tempMatrix)
    {
        List<Vector2> points = new List<Vector2>();
        Chess[,] chessMatrix = tempMatrix;
        byte x = chessModel.x;
        byte y = chessModel.y;

        // index keeps each entry of direct paired with the same row of target, which holds the two
        // diagonals that keep moving away from the piece.
        int index = -1;
        foreach (Vector2 d in direct)
        {
            index += 1;
            int tempX = (int)(x + d.x);
            int tempY = (int)(y + d.y);
            if (tempX < 0 || tempX >= 9 || tempY < 0 || tempY >= 10)
            {
                continue;
            }
            // An occupied leg square blocks both jumps through it.
            if (chessMatrix[tempY, tempX] != null)
            {
                continue;
            }

            // For example, a horse at (1, 0) with direction (0, 1) checks leg (1, 1) and, if it is
            // empty, targets (0, 2) and (2, 2).
            for (int i = 0, count = target.GetLength(1); i < count; i++)
            {
                Vector2 tar = target[index, i];
                int tempX2 = (int)(tempX + tar.x);
                int tempY2 = (int)(tempY + tar.y);
                if (tempX2 < 0 || tempX2 >= 9 || tempY2 < 0 || tempY2 >= 10)
                {
                    continue;
                }
                if (chessMatrix[tempY2, tempX2] != null)
                {
                    if (chessMatrix[tempY2, tempX2].chessGroup != chessGroup)
                    {
                        points.Add(new Vector2(tempX2, tempY2));
                    }
                }
                else
                {
                    points.Add(new Vector2(tempX2, tempY2));
                }
            }
        }
        return points;
    }
}
