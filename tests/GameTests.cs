/*
 * Drives the game scene through Driver the way a player types, then checks what "show" prints and
 * the state held by ChessOnline, BoardManager, UIManager and SqliteManager. The host is booted
 * once per process and its state carries from test to test, so each test first calls Driver.ToMenu
 * to start at the menu with no saved game. The assembly's CollectionBehavior turns off parallel
 * runs, because all tests share that one host.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of the game scene, typed as a player types them: start, a game against the computer
/// to its mate, undo, resume, two players, history and replay.
/// </summary>
public class GameTests
{
    /// <summary>
    /// A mate in four against the engine stand-in when you move first: both cannons on the centre
    /// file (found by searching its replies).
    /// </summary>
    static readonly string[] MateLine = { "tap 1 2", "tap 1 6", "wait 3", "tap 1 6", "tap 4 6", "wait 3",
        "tap 7 2", "tap 7 4", "wait 3", "tap 7 4", "tap 4 4", "wait 1", "show" };

    [Fact]
    public void StartShowsTheMenuThenTheOpponentsThenTheBoard()
    {
        Driver.ToMenu();
        Assert.Contains("button single", Driver.Run("show"));
        Assert.Contains("button legendary", Driver.Run("click single", "wait 1", "show"));
        string board = Driver.Run("click easy", "wait 1", "show");
        // Board rows print as the rank number, then the nine points from left to right, with "."
        // for an empty point.
        Assert.Contains("9 車 馬 象 士 將 士 象 馬 車", board);
        Assert.Contains("6 卒 . 卒 . 卒 . 卒 . 卒", board);
        Assert.Contains("3 兵 . 兵 . 兵 . 兵 . 兵", board);
        Assert.Contains("0 俥 傌 相 仕 帥 仕 相 傌 俥", board);
    }

    [Fact]
    public void GameAgainstTheComputerEndsInMateAndIsStored()
    {
        Driver.ToMenu();
        // History rows from earlier tests stay in the same store, so the count is taken first and
        // the test expects exactly one more.
        int stored = SqliteManager.instance.GetCount<HistoryData>();
        Driver.Run("click single", "wait 1", "click hard", "wait 1");
        string enemy = Driver.Run("tap 1 7", "show");
        // Tapping the opponent's piece at 1 7 selects nothing, so no point is marked.
        Assert.DoesNotContain("*", enemy);

        string points = Driver.Run("tap 1 2", "show");
        // Selecting your cannon at 1 2 marks each point it may reach with *: along rank 2 up to
        // the other cannon, and up file 1 to the capture of the horse at 1 9 over the screen at 1
        // 7.
        Assert.Contains("9 車 * 象 士 將 士 象 馬 車", points);
        Assert.Contains("2 * 炮 * * * * * 炮 .", points);

        string end = Driver.Run(true, MateLine);
        Assert.Contains("4 . . . . 炮 . . . .", end);
        Assert.Contains("text me_score: 1", end);
        Assert.Contains("button next_game", end);
        Assert.Contains("You win", end);
        Assert.Equal(stored + 1, SqliteManager.instance.GetCount<HistoryData>());

        // Auto first mover alternates: the computer opens the next game, taking a horse.
        GameData.GetData().whoMoveFirst = 0;
        Assert.Contains("0 俥 砲 相 仕 帥 仕 相 傌 俥", Driver.Run(true, "click next_game", "wait 2", "show"));
    }

    [Fact]
    public void UndoTakesBackYourMoveAndTheReply()
    {
        Driver.ToMenu();
        Driver.Run("click single", "wait 1", "click easy", "wait 1");
        // After your cannon goes from 1 2 to 4 2, the reply takes your horse at 7 0 with a cannon.
        Assert.Contains("0 俥 傌 相 仕 帥 仕 相 砲 俥", Driver.Run("tap 1 2", "tap 4 2", "wait 3", "show"));
        string undone = Driver.Run("click undo", "wait 1", "show");
        // A single undo takes back both the reply and your move: the horse is back at 7 0 and the
        // cannon at 1 2.
        Assert.Contains("0 俥 傌 相 仕 帥 仕 相 傌 俥", undone);
        Assert.Contains("2 . 炮 . . . . . 炮 .", undone);
    }

    [Fact]
    public void LeavingAGameAndChoosingSingleAgainResumesIt()
    {
        Driver.ToMenu();
        Driver.Run("click single", "wait 1", "click normal", "wait 1", "tap 1 2", "tap 4 2", "wait 3", "click menu", "wait 1");
        string resumed = Driver.Run("click single", "wait 1", "show");
        // Choosing single again skips the difficulty buttons and restores the opponent, the board
        // and your turn.
        Assert.DoesNotContain("button easy", resumed);
        Assert.Contains("text opp_name: Village Teacher", resumed);
        Assert.Contains("0 俥 傌 相 仕 帥 仕 相 砲 俥", resumed);
        Assert.Contains("2 . . . . 炮 . . 炮 .", resumed);
        Assert.Equal(ChessOnline.instance.meChessGroup, ChessOnline.instance.groupToAction);
    }

    [Fact]
    public void TwoPlayersMoveBothSidesAndUndoHandsTheTurnBack()
    {
        Driver.ToMenu();
        Driver.Run("click two_players", "wait 1");
        // In two-player mode blue's pieces are turned 180 degrees, checked here on the blue
        // general.
        Assert.Equal(180, BoardManager.instance.blueGeneral.transform.localEulerAngles.z);
        string moved = Driver.Run("tap 1 2", "tap 4 2", "wait 1", "tap 1 7", "tap 4 7", "wait 1", "show");
        Assert.Contains("7 . . . . 砲 . . 砲 .", moved);
        string undone = Driver.Run("click undo", "wait 1", "show");
        // Undo here takes back only blue's last move, and the turn goes back to blue.
        Assert.Contains("7 . 砲 . . . . . 砲 .", undone);
        Assert.Equal(ChessGroup.Blue, ChessOnline.instance.groupToAction);

        // Blue's chariot goes back to a point it left, as typed: the computer's repetition rule is not blue's.
        string back = Driver.Run("tap 0 9", "tap 0 8", "wait 1", "tap 0 3", "tap 0 4", "wait 1", "tap 0 8", "tap 3 8", "wait 1",
            "tap 2 3", "tap 2 4", "wait 1", "tap 3 8", "tap 0 8", "wait 1", "show");
        Assert.Contains("8 車 . . . . . . . .", back);
    }

    [Fact]
    public void HistoryListsOpensReplaysAndClearsGames()
    {
        Driver.ToMenu();
        Driver.Run("click single", "wait 1", "click easy", "wait 1");
        Driver.Run(MateLine);
        Driver.ToMenu();
        string list = Driver.Run("click history", "wait 1", "show");
        Assert.Contains("text win_or_lose: You win", list);
        Assert.Contains("text match_name: Level 2", list);
        Assert.Contains("text time_ago: ", list);

        Driver.Run("click open", "wait 1");
        Assert.Equal(ChessMode.Review, ChessOnline.instance.chessMode);
        // Thirty seconds of waiting lets the replay reach the mate and pause there.
        string replay = Driver.Run("click play", "wait 30", "show");
        Assert.Contains("4 . . . . 炮 . . . .", replay);
        Assert.True(BoardManager.instance.isPause);
        // The replay keeps one move state for each comma-separated move in the review data.
        Assert.Equal(ChessOnline.instance.reviewModeData.Split(',').Length, UIManager.instance.MoveState.Count);

        Driver.ToMenu();
        Driver.Run("click history", "wait 1", "click clear", "click no");
        // Answering no to the clear prompt keeps every stored game.
        Assert.NotEqual(0, SqliteManager.instance.GetCount<HistoryData>());
        string cleared = Driver.Run("click clear", "click yes", "show");
        // Answering yes empties the history, and the page status shows 0/0.
        Assert.Contains("text page_status: 0/0", cleared);
        Assert.Equal(0, SqliteManager.instance.GetCount<HistoryData>());
    }
}
