using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene's HUD: players, clocks, scores and the dialogs around the board. An unfinished
/// single-player game is saved when the scene is left and resumed on the next start.
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{

    #region local variables
    public OpponentView me;
    public OpponentView opponent;
    public Button readyButton;
    public Button levelsButton;
    /// <summary>
    /// Undo, options and menu.
    /// </summary>
    public Button[] hud;
    public UIMatchReviewBar matchReviewBar;
    public PostureResultDialog postureResultDialog;
    public SelectOpponentDialog selectOpponentDialog;
    public GameObject optionDialog;
    public GameObject levelsDialog;
    /// <summary>
    /// Inactive template row; its parent is the list the level rows are cloned into.
    /// </summary>
    public PostureModelView levelModel;

    public List<int> MoveState = new List<int>();

    float meTime;
    float oppTime;
    bool countMeTime;
    int meScore;
    int oppScore;
    /// <summary>
    /// Set by a win or a loss and cleared by NewGame; a finished game is not saved for resuming.
    /// </summary>
    bool isFinished;
    bool isLevelsFilled;
    #endregion

    #region idle functions

    // BoardManager.Start has reset the board before this runs.
    void Start()
    {
        ChessMode mode = ChessOnline.instance.chessMode;
        readyButton.gameObject.SetActive(mode == ChessMode.Online);
        levelsButton.gameObject.SetActive(mode == ChessMode.Posture);
        switch (mode)
        {
            case ChessMode.SinglePlayer:
                SavedGameData saved = GameData.GetData().savedGame;
                if (saved.lastSaveGame != null && saved.lastSaveGame.Length > 0)
                {
                    Resume(saved);
                }
                else
                {
                    selectOpponentDialog.Show(delegate (OfflineModeOpponent chosen)
                    {
                        ShowOpponent(chosen.Name, chosen.avatar);
                        BoardManager.instance.StartGame();
                    });
                }
                break;
            case ChessMode.TwoPlayer:
                BoardManager.instance.StartGame();
                break;
            case ChessMode.Posture:
                BoardManager.instance.StartPosture();
                break;
            case ChessMode.Review:
                MoveState.AddRange(Array.ConvertAll(ChessOnline.instance.reviewModeData.Split(','), int.Parse));
                matchReviewBar.Show();
                BoardManager.instance.StartGameInReviewMode();
                break;
            case ChessMode.Online:
                // OnlineDialog stores the opponent's name in the slot of the other side.
                opponent.name.text = ChessOnline.instance.meChessGroup == ChessGroup.Red ? ChessOnline.instance.player1.name : ChessOnline.instance.player2.name;
                break;
        }
    }

    void Update()
    {
        if (!BoardManager.instance.isPause)
        {
            if (countMeTime)
            {
                meTime += Time.deltaTime;
            }
            else
            {
                oppTime += Time.deltaTime;
            }
        }
        me.time.text = FormatTime(meTime);
        opponent.time.text = FormatTime(oppTime);
    }

    void OnDestroy()
    {
        if (ChessOnline.instance.chessMode == ChessMode.SinglePlayer && !isFinished && MoveState.Count > 0)
        {
            SavedGameData saved = new SavedGameData();
            saved.isMeMoveFirst = ChessOnline.instance.isMeMoveFirst;
            saved.lastSaveGame = MoveState.ToArray();
            saved.meTime = (int)meTime;
            saved.oppTime = (int)oppTime;
            saved.countMeTime = countMeTime;
            saved.meScore = meScore;
            saved.oppScore = oppScore;
            saved.AIPerson = ChessOnline.instance.AILevel;
            GameData.GetData().savedGame = saved;
            GameData.GetData().Save();
        }
    }

    #endregion

    #region public functions

    public void CountMeTime()
    {
        countMeTime = true;
    }

    public void CountOppTime()
    {
        countMeTime = false;
    }

    public void UpdateFlashAvatar()
    {
        bool isMeToMove = ChessOnline.instance.groupToAction == ChessOnline.instance.meChessGroup;
        me.flash.gameObject.SetActive(isMeToMove);
        opponent.flash.gameObject.SetActive(!isMeToMove);
    }

    public void DisableHUD()
    {
        foreach (Button button in hud)
        {
            button.interactable = false;
        }
    }

    public void EnableHUD()
    {
        foreach (Button button in hud)
        {
            button.interactable = true;
        }
    }

    public void StartWinEffect()
    {
        meScore++;
        EndGame(true, "win_status");
    }

    public void StartLostEffect()
    {
        oppScore++;
        EndGame(false, "lose_status");
    }

    public void NewGame()
    {
        isFinished = false;
        ClearSavedGame();
        BoardManager.instance.OnNewNextGame();
    }

    #endregion

    #region private functions

    /// <summary>
    /// The saved moves are replayed by BoardManager.RestoreState; the side to move is the first
    /// mover when the count of moves is even.
    /// </summary>
    void Resume(SavedGameData saved)
    {
        MoveState.AddRange(saved.lastSaveGame);
        meTime = saved.meTime;
        oppTime = saved.oppTime;
        countMeTime = saved.countMeTime;
        meScore = saved.meScore;
        oppScore = saved.oppScore;
        ShowScores();

        ChessOnline.instance.isMeMoveFirst = saved.isMeMoveFirst;
        ChessOnline.instance.AILevel = saved.AIPerson;
        AIEngine.SetDifficultyLevel(saved.AIPerson);
        bool isRedToMove = saved.isMeMoveFirst == (MoveState.Count % 2 == 0);
        ChessOnline.instance.groupToAction = isRedToMove ? ChessGroup.Red : ChessGroup.Blue;

        int index = selectOpponentDialog.GetAIIndex(saved.AIPerson);
        ShowOpponent(selectOpponentDialog.name[index].text, selectOpponentDialog.avatar[index].texture);
        UpdateFlashAvatar();

        // StartGame also picks the clock of the side to move.
        BoardManager.instance.StartGame(true);
        if (ChessOnline.instance.groupToAction != ChessOnline.instance.meChessGroup)
        {
            BoardManager.instance.AIGo();
        }
    }

    void ShowOpponent(string opponentName, Texture avatar)
    {
        opponent.name.text = opponentName;
        opponent.avatar.texture = avatar;
    }

    void ShowScores()
    {
        me.score.text = meScore.ToString();
        opponent.score.text = oppScore.ToString();
    }

    void EndGame(bool isWin, string statusKey)
    {
        isFinished = true;
        ShowScores();
        MsgText.instance.Show(LanguageManager.instance.GetStringByKey(statusKey), 2f);
        ClearSavedGame();
        if (ChessOnline.instance.chessMode == ChessMode.Posture)
        {
            postureResultDialog.IsWin = isWin;
            postureResultDialog.Show();
        }
        else
        {
            matchReviewBar.Show();
        }
    }

    void ClearSavedGame()
    {
        GameData.GetData().savedGame = default(SavedGameData);
        GameData.GetData().Save();
    }

    static string FormatTime(float seconds)
    {
        int total = (int)seconds;
        return (total / 60).ToString("00") + ":" + (total % 60).ToString("00");
    }

    #endregion

    #region event listeners

    public void OnOptionButton()
    {
        // OptionsDialog unpauses the board when it closes.
        BoardManager.instance.isPause = true;
        optionDialog.SetActive(true);
    }

    public void OnMenuButton()
    {
        DorrinexLoader.LoadScene(Scene.menu);
    }

    /// <summary>
    /// The list is filled on the first click: one row per level of chapters 0 to 3, the levels of
    /// a chapter running until PostureChess has no more.
    /// </summary>
    public void OnLevelsButton()
    {
        if (!isLevelsFilled)
        {
            isLevelsFilled = true;
            for (int chapter = 0; chapter < 4; chapter++)
            {
                for (int level = 0; PostureChess.GetData(chapter, level) != null; level++)
                {
                    GameObject row = Instantiate(levelModel.gameObject, levelModel.transform.parent);
                    PostureModelView view = row.GetComponent<PostureModelView>();
                    // SetLevel compares Chapter with the selection, so Chapter goes first.
                    view.Chapter = chapter;
                    view.SetLevel(level, GameData.GetData().postureData.IsResolved(chapter, level));
                    row.SetActive(true);
                }
            }
        }
        levelsDialog.SetActive(true);
    }

    #endregion
}
