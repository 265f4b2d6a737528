/*
 * Tests each piece type's move generation and Algorithm's check and checkmate tests on hand-built
 * boards. Place puts a piece on the array, and AssertMoves compares GetMovablePoint with the
 * expected (x, y) squares in any order. Where a test assigns a new array to board, it starts a
 * second position from empty. The soldier test sets ChessOnline.instance.meChessGroup to Blue for
 * a while, which changes which way the soldiers of each side move. It restores Red in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PieceRulesTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each one starts empty; the first index is the
    /// row y (0–9), the second the column x (0–8).
    /// </summary>
    Chess[,] board = new Chess[10, 9];

    T Place<T>(ChessGroup group, ChessType type, int x, int y) where T : Chess
    {
        return (T)Place(board, typeof(T), group, type, x, y);
    }

    /// <summary>
    /// The object stays inactive, so Chess.Awake never adds the piece to ChessOnline's lists.
    /// </summary>
    internal static Chess Place(Chess[,] board, Type kind, ChessGroup group, ChessType type, int x, int y)
    {
        var go = new GameObject(group + "_" + type);
        go.SetActive(false);
        go.AddComponent<SpriteRenderer>();
        // The generic AddComponent is closed over the runtime type by reflection, so callers such
        // as PuzzleTests can choose the piece class from a table.
        var chess = (Chess)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(kind).Invoke(go, null);
        // Group and type are kept equal on the component and its model.
        chess.chessGroup = chess.chessModel.chessGroup = group;
        chess.chessType = chess.chessModel.type = type;
        // The model's coordinates must match the array cell below; a later Place on the same cell
        // replaces what the array holds there.
        chess.chessModel.x = (byte)x;
        chess.chessModel.y = (byte)y;
        chess.chessModel.monoObject = chess;
        board[y, x] = chess;
        return chess;
    }

    void AssertMoves(Chess chess, params (int, int)[] expected)
    {
        // Points are cast to int tuples and sorted on both sides, so only the set of squares
        // matters, though a duplicate square would still fail.
        List<(int, int)> actual = chess.GetMovablePoint(board).Select(p => ((int)p.x, (int)p.y)).OrderBy(p => p).ToList();
        Assert.Equal(expected.OrderBy(p => p), actual);
    }

    [Fact]
    public void HorseIsBlockedByItsLegAndStaysOnTheBoard()
    {
        // Horse at (4,4): the blue soldier on (4,5) blocks (3,6) and (5,6), (2,3) holds a red
        // piece, and (6,3) is a capture.
        var horse = Place<HorseChess>(ChessGroup.Red, ChessType.Horse1, 4, 4);
        Place<SoldierChess>(ChessGroup.Blue, ChessType.Soldier1, 4, 5);
        Place<SoldierChess>(ChessGroup.Red, ChessType.Soldier1, 2, 3);
        Place<SoldierChess>(ChessGroup.Blue, ChessType.Soldier2, 6, 3);
        AssertMoves(horse, (3, 2), (5, 2), (2, 5), (6, 5), (6, 3));

        // From the corner, only two of the eight jumps stay on the board.
        AssertMoves(Place<HorseChess>(ChessGroup.Red, ChessType.Horse2, 0, 0), (1, 2), (2, 1));
    }

    [Fact]
    public void ElephantIsBlockedByItsEyeAndCannotCrossTheRiver()
    {
        // Elephant at (4,2): the eye (5,3) blocks (6,4), (6,0) holds a red piece, and (2,4) is a
        // capture.
        var elephant = Place<ElephantChess>(ChessGroup.Red, ChessType.Elephant1, 4, 2);
        Place<SoldierChess>(ChessGroup.Red, ChessType.Soldier1, 5, 3);
        Place<SoldierChess>(ChessGroup.Red, ChessType.Soldier2, 6, 0);
        Place<SoldierChess>(ChessGroup.Blue, ChessType.Soldier1, 2, 4);
        AssertMoves(elephant, (2, 0), (2, 4));

        board = new Chess[10, 9];
        // For Red, rows 5 and up are across the river, so only the row-2 targets remain; Blue
        // mirrors this from (6,5) and keeps only row 7.
        AssertMoves(Place<ElephantChess>(ChessGroup.Red, ChessType.Elephant2, 2, 4), (0, 2), (4, 2));
        AssertMoves(Place<ElephantChess>(ChessGroup.Blue, ChessType.Elephant1, 6, 5), (4, 7), (8, 7));
    }

    [Fact]
    public void CannonCapturesOnlyOverExactlyOneScreen()
    {
        // Up the column: (1,3) and (1,4) are free, (1,5) is the screen and (1,7) is captured;
        // (1,9) lies behind a second piece. Down: the own chariot on (1,0) is not capturable.
        // Right: (4,2) has no screen, so it cannot be taken.
        var cannon = Place<CannonChess>(ChessGroup.Red, ChessType.Cannon1, 1, 2);
        Place<SoldierChess>(ChessGroup.Red, ChessType.Soldier1, 1, 5);
        Place<HorseChess>(ChessGroup.Blue, ChessType.Horse1, 1, 7);
        Place<HorseChess>(ChessGroup.Blue, ChessType.Horse2, 1, 9);
        Place<HorseChess>(ChessGroup.Red, ChessType.Horse1, 1, 1);
        Place<ChariotChess>(ChessGroup.Red, ChessType.Chariot1, 1, 0);
        Place<ChariotChess>(ChessGroup.Blue, ChessType.Chariot1, 4, 2);
        AssertMoves(cannon, (1, 3), (1, 4), (1, 7), (0, 2), (2, 2), (3, 2));
    }

    [Fact]
    public void ChariotSlidesUntilTheFirstPieceAndCapturesOnlyAnEnemy()
    {
        // The chariot stops before its own pieces on (2,2) and (6,4), and stops on the blue horse
        // at (2,7).
        var chariot = Place<ChariotChess>(ChessGroup.Red, ChessType.Chariot1, 2, 4);
        Place<HorseChess>(ChessGroup.Blue, ChessType.Horse1, 2, 7);
        Place<HorseChess>(ChessGroup.Blue, ChessType.Horse2, 2, 8);
        Place<HorseChess>(ChessGroup.Red, ChessType.Horse1, 2, 2);
        Place<SoldierChess>(ChessGroup.Red, ChessType.Soldier1, 6, 4);
        AssertMoves(chariot, (2, 5), (2, 6), (2, 7), (2, 3), (0, 4), (1, 4), (3, 4), (4, 4), (5, 4));
    }

    [Fact]
    public void GeneralStaysInItsPalaceAndCapturesAFacingGeneral()
    {
        // The palace is columns 3–5, rows 0–2 for Red and 7–9 for Blue. On the open file each
        // general may also take the other.
        var red = Place<GeneralChess>(ChessGroup.Red, ChessType.General, 3, 2);
        var blue = Place<GeneralChess>(ChessGroup.Blue, ChessType.General, 3, 9);
        AssertMoves(red, (3, 1), (4, 2), (3, 9));
        AssertMoves(blue, (3, 8), (4, 9), (3, 2));

        // A piece between the generals on column 3 removes the capture.
        Place<SoldierChess>(ChessGroup.Red, ChessType.Soldier1, 3, 5);
        AssertMoves(red, (3, 1), (4, 2));

        board = new Chess[10, 9];
        // Blue general at (5,7): it may take the red advisor on (4,7), the own advisor on (5,8)
        // excludes that square, and (6,7) and (5,6) are outside the palace.
        blue = Place<GeneralChess>(ChessGroup.Blue, ChessType.General, 5, 7);
        Place<AdvisorChess>(ChessGroup.Red, ChessType.Advisor1, 4, 7);
        Place<AdvisorChess>(ChessGroup.Blue, ChessType.Advisor1, 5, 8);
        AssertMoves(blue, (4, 7));
    }

    [Fact]
    public void SoldierMovesUpForMySideDownForTheOtherAndSidewaysAfterTheRiver()
    {
        // Red soldier on row 4 has not crossed, so it only moves up; on row 5 it may also move
        // sideways.
        AssertMoves(Place<SoldierChess>(ChessGroup.Red, ChessType.Soldier1, 2, 4), (2, 5));
        var crossed = Place<SoldierChess>(ChessGroup.Red, ChessType.Soldier2, 2, 5);
        AssertMoves(crossed, (2, 6), (1, 5), (3, 5));
        Place<SoldierChess>(ChessGroup.Red, ChessType.Soldier3, 2, 6);
        Place<SoldierChess>(ChessGroup.Blue, ChessType.Soldier1, 1, 5);
        // With (2,6) held by its own side, the crossed soldier keeps the capture at (1,5) and the
        // step to (3,5).
        AssertMoves(crossed, (1, 5), (3, 5));
        // On the last row no forward move exists, and the right edge leaves only (7,9).
        AssertMoves(Place<SoldierChess>(ChessGroup.Red, ChessType.Soldier4, 8, 9), (7, 9));
        // A blue soldier moves down, and on row 4 it has crossed.
        AssertMoves(Place<SoldierChess>(ChessGroup.Blue, ChessType.Soldier2, 6, 5), (6, 4));
        AssertMoves(Place<SoldierChess>(ChessGroup.Blue, ChessType.Soldier3, 6, 4), (6, 3), (5, 4), (7, 4));

        board = new Chess[10, 9];
        // With Blue as meChessGroup, the roles swap: Blue soldiers move up and count as crossed
        // from row 5, and Red ones move down and count as crossed from row 4.
        ChessOnline.instance.meChessGroup = ChessGroup.Blue;
        try
        {
            AssertMoves(Place<SoldierChess>(ChessGroup.Blue, ChessType.Soldier1, 2, 4), (2, 5));
            AssertMoves(Place<SoldierChess>(ChessGroup.Blue, ChessType.Soldier2, 6, 5), (6, 6), (5, 5), (7, 5));
            AssertMoves(Place<SoldierChess>(ChessGroup.Red, ChessType.Soldier1, 7, 5), (7, 4));
            AssertMoves(Place<SoldierChess>(ChessGroup.Red, ChessType.Soldier2, 4, 4), (4, 3), (3, 4), (5, 4));
        }
        finally
        {
            ChessOnline.instance.meChessGroup = ChessGroup.Red;
        }
    }

    [Fact]
    public void AdvisorMovesOneDiagonalStepInsideItsPalace()
    {
        var advisor = Place<AdvisorChess>(ChessGroup.Red, ChessType.Advisor1, 4, 1);
        Place<SoldierChess>(ChessGroup.Red, ChessType.Soldier1, 3, 2);
        Place<SoldierChess>(ChessGroup.Blue, ChessType.Soldier1, 5, 2);
        AssertMoves(advisor, (3, 0), (5, 0), (5, 2));

        board = new Chess[10, 9];
        // From a palace corner the only diagonal inside is toward the centre.
        AssertMoves(Place<AdvisorChess>(ChessGroup.Red, ChessType.Advisor2, 5, 2), (4, 1));
        AssertMoves(Place<AdvisorChess>(ChessGroup.Blue, ChessType.Advisor1, 3, 7), (4, 8));
        // (3,7) is excluded because the blue advisor placed just before is still there.
        AssertMoves(Place<AdvisorChess>(ChessGroup.Blue, ChessType.Advisor2, 4, 8), (5, 7), (3, 9), (5, 9));
    }

    [Fact]
    public void IsCheckingSeesAttacksOnTheEnemyGeneralButNotFromAdvisorsOrElephants()
    {
        Place<GeneralChess>(ChessGroup.Red, ChessType.General, 3, 0);
        Place<GeneralChess>(ChessGroup.Blue, ChessType.General, 4, 9);
        // IsChecking(board, side) asks whether that side attacks the other general; generals on
        // different files do not.
        Assert.False(Algorithm.IsChecking(board, ChessGroup.Red));
        Assert.False(Algorithm.IsChecking(board, ChessGroup.Blue));

        Place<HorseChess>(ChessGroup.Red, ChessType.Horse1, 3, 7);
        // The red horse on (3,7) reaches (4,9) through an empty leg at (3,8).
        Assert.True(Algorithm.IsChecking(board, ChessGroup.Red));
        Assert.False(Algorithm.IsChecking(board, ChessGroup.Blue));
        // A blue piece on (3,8) blocks that leg.
        Place<SoldierChess>(ChessGroup.Blue, ChessType.Soldier1, 3, 8);
        Assert.False(Algorithm.IsChecking(board, ChessGroup.Red));

        board = new Chess[10, 9];
        Place<GeneralChess>(ChessGroup.Red, ChessType.General, 4, 0);
        Place<GeneralChess>(ChessGroup.Blue, ChessType.General, 4, 9);
        // Facing generals on an open file count as check for both sides.
        Assert.True(Algorithm.IsChecking(board, ChessGroup.Red));
        Assert.True(Algorithm.IsChecking(board, ChessGroup.Blue));

        board = new Chess[10, 9];
        Place<GeneralChess>(ChessGroup.Blue, ChessType.General, 4, 9);
        var advisor = Place<AdvisorChess>(ChessGroup.Red, ChessType.Advisor1, 3, 8);
        var elephant = Place<ElephantChess>(ChessGroup.Red, ChessType.Elephant1, 6, 7);
        // Both move lists reach the blue general's square, yet IsChecking disregards advisors and
        // elephants.
        Assert.Contains(new Vector2(4, 9), advisor.GetMovablePoint(board));
        Assert.Contains(new Vector2(4, 9), elephant.GetMovablePoint(board));
        Assert.False(Algorithm.IsChecking(board, ChessGroup.Red));
    }

    [Fact]
    public void IsCheckMatchHoldsOnlyWhenNoMoveLeavesTheSideOutOfCheck()
    {
        // The chariot on row 9 checks the blue general along its row, and the chariot on row 8
        // covers every square the general could step up to.
        Place<GeneralChess>(ChessGroup.Red, ChessType.General, 5, 0);
        var blueGeneral = Place<GeneralChess>(ChessGroup.Blue, ChessType.General, 3, 9);
        Place<ChariotChess>(ChessGroup.Red, ChessType.Chariot1, 0, 9);
        var chariot = Place<ChariotChess>(ChessGroup.Red, ChessType.Chariot2, 0, 8);
        Assert.True(Algorithm.IsChecking(board, ChessGroup.Red));
        Assert.True(Algorithm.IsCheckMatch(board, ChessGroup.Blue));
        Assert.False(Algorithm.IsCheckMatch(board, ChessGroup.Red));

        // Removing the row-8 chariot frees (3,8) as an escape.
        board[8, 0] = null;
        Assert.True(Algorithm.IsChecking(board, ChessGroup.Red));
        Assert.False(Algorithm.IsCheckMatch(board, ChessGroup.Blue));
        // IsCheckMatch tries moves but must leave the array as it found it, with the general still
        // on (3,9) and (3,8) empty.
        Assert.Same(blueGeneral, board[9, 3]);
        Assert.Null(board[8, 3]);

        board = new Chess[10, 9];
        Place<GeneralChess>(ChessGroup.Blue, ChessType.General, 3, 9);
        Place<ChariotChess>(ChessGroup.Red, ChessType.Chariot1, 8, 8);
        Place<ChariotChess>(ChessGroup.Red, ChessType.Chariot2, 4, 5);
        // Here Blue is not in check, yet (3,8) lies on a chariot's row and (4,9) on the other's
        // column. IsCheckMatch therefore holds without check whenever no move escapes attack.
        Assert.False(Algorithm.IsChecking(board, ChessGroup.Red));
        Assert.True(Algorithm.IsCheckMatch(board, ChessGroup.Blue));
    }
}
