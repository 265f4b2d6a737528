/*
 * Plays the first puzzle through the in-process host and checks the solved flag, the next level,
 * the level list and the lose screen. It also rebuilds each level stored for chapters 0–3, levels
 * 0–1, on an empty board with PieceRulesTests.Place. Each level must start with neither side in
 * check and give Red a move that mates. Mates plays one move on a copy of the board and then
 * restores the piece's model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PuzzleTests
{
    [Fact]
    public void SolvingALevelMarksItAndOpensTheNextAndTheListShowsEveryLevel()
    {
        Driver.ToMenu();
        GameData.GetData().selectingChapter = 0;
        GameData.GetData().selectingLevel = 0;
        Assert.Contains("6 卒 . . . . . . . 俥", Driver.Run("click puzzle", "wait 1", "show"));
        // Tapping (8,6) then (5,6) moves the piece from the end of row 6 and finishes the puzzle.
        string solved = Driver.Run("tap 8 6", "tap 5 6", "wait 2", "show");
        Assert.Contains("text title: Beginner Level 1", solved);
        Assert.Contains("text message_win: ", solved);
        Assert.True(GameData.GetData().postureData.IsResolved(0, 0));

        Assert.Contains("5 . . 傌 . . . . . .", Driver.Run("click next_level", "wait 1", "show"));
        Assert.Equal(1, GameData.GetData().selectingLevel);
        string list = Driver.Run("click levels", "wait 1", "show");
        // Split gives one more piece than there are matches, so this counts eight level buttons,
        // the same 4 × 2 levels the next test walks.
        Assert.Equal(8, list.Split("button level(Clone)").Length - 1);

        // Forcing the lost effect shows the lose message, and that screen offers no next_level
        // button.
        UIManager.instance.StartLostEffect();
        string lost = Driver.Run("wait 1", "show");
        Assert.Contains("text message_lose: ", lost);
        Assert.DoesNotContain("button next_level", lost);
    }

    /// <summary>
    /// Indexed by the piece code stored in level data, from 0 for the general to 6 for the soldier.
    /// </summary>
    static readonly Type[] Kinds = { typeof(GeneralChess), typeof(AdvisorChess), typeof(ElephantChess),
        typeof(HorseChess), typeof(ChariotChess), typeof(CannonChess), typeof(SoldierChess) };

    [Fact]
    public void EveryLevelIsAMateInOneForRed()
    {
        ChessOnline.instance.meChessGroup = ChessGroup.Red;
        for (int chapter = 0; chapter < 4; chapter++)
        {
            for (int level = 0; level < 2; level++)
            {
                // Four ints per piece: kind, x, y, and side (0 is Red, anything else Blue).
                int[] data = PostureChess.GetData(chapter, level);
                var board = new Chess[BoardManager.MAX_ROW, BoardManager.MAX_COL];
                var red = new List<Chess>();
                for (int i = 0; i < data.Length; i += 4)
                {
                    // The general maps to ChessType 1 and other kinds to kind × 2; for example,
                    // kind 3 gives 6.
                    Chess chess = PieceRulesTests.Place(board, Kinds[data[i]], data[i + 3] == 0 ? ChessGroup.Red : ChessGroup.Blue,
                        (ChessType)(data[i] == 0 ? 1 : data[i] * 2), data[i + 1], data[i + 2]);
                    if (chess.chessGroup == ChessGroup.Red)
                        red.Add(chess);
                }
                Assert.False(Algorithm.IsChecking(board, ChessGroup.Red));
                Assert.False(Algorithm.IsChecking(board, ChessGroup.Blue));
                // At least one red piece must have a movable square that gives mate.
                Assert.Contains(red, chess => chess.GetMovablePoint(board).Exists(point => Mates(board, chess, point)));
            }
        }
    }

    static bool Mates(Chess[,] matrix, Chess chess, Vector2 point)
    {
        // Clone is shallow, so the Chess objects are shared: the caller's matrix is untouched, but
        // the moved piece's model coordinates are changed here and restored below.
        var board = (Chess[,])matrix.Clone();
        byte x = chess.chessModel.x, y = chess.chessModel.y;
        board[y, x] = null;
        board[(int)point.y, (int)point.x] = chess;
        chess.chessModel.x = (byte)point.x;
        chess.chessModel.y = (byte)point.y;
        // Red must give check as well, because IsCheckMatch alone also holds for a position that
        // is not check.
        bool mate = Algorithm.IsChecking(board, ChessGroup.Red) && Algorithm.IsCheckMatch(board, ChessGroup.Blue);
        chess.chessModel.x = x;
        chess.chessModel.y = y;
        return mate;
    }
}
