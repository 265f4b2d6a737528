/*
 * Drives the main menu: mode buttons set the shared ChessOnline state and load the game scene,
 * while other buttons open dialogs or sub-panels. Sub-panels are kept on stackUI with MAIN at the
 * bottom. Opening one moves the current panel and the new one 2000 units left; going back moves
 * the top two 2000 units right and drops the top. The back button quits only on Android or iPhone,
 * and only when MAIN is the sole entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIMenu : MonoBehaviour
{
    public OptionsDialog optionDialog;
    public StackEffect MAIN, about, history;
    public RateDialog rateDialog;
    public Stack<StackEffect> stackUI = new Stack<StackEffect>();
    public OnlineDialog onlineDialog;

    /// <summary>
    /// On the first launch isFirst still reads its default 1, so the rate dialog stays hidden; it
    /// is then set to 0, so later launches show the dialog unless neverRating is nonzero.
    /// </summary>
    void Start()
    {
        stackUI.Push(MAIN);
        AnalyticsManager.instance.LogScreen("menu");

        if (PlayerPrefs.GetInt("neverRating", 0) == 0 && PlayerPrefs.GetInt("isFirst", 1) == 0)
            if (rateDialog != null)
            {
                rateDialog.callback = delegate () { };
                rateDialog.gameObject.SetActive(true);
            }
        PlayerPrefs.SetInt("isFirst", 0);
    }
    public void OnSinglePlay()
    {
        ChessOnline.instance.isChessMoving = false;      
        ChessOnline.instance.groupToAction = ChessGroup.Red;
        ChessOnline.instance.isMeMoveFirst = true;
        ChessOnline.instance.meChessGroup = ChessGroup.Red;
        ChessOnline.instance.chessMode = ChessMode.SinglePlayer;
        DorrinexLoader.LoadScene(Scene.game);
    }
    /// <summary>
    /// Unlike the other modes, this does not set groupToAction or isMeMoveFirst, so they keep their
    /// previous values, and meChessGroup is assigned after LoadScene is called.
    /// </summary>
    public void On1vs1Play()
    {
        ChessOnline.instance.isChessMoving = false;
        ChessOnline.instance.chessMode = ChessMode.TwoPlayer;
        DorrinexLoader.LoadScene(Scene.game);
        ChessOnline.instance.meChessGroup = ChessGroup.Red;

        AnalyticsManager.instance.LogEvent("game", "1vs1", "1vs1", 1);
    }
    public void OnPosture()
    {
        ChessOnline.instance.isChessMoving = false;

        ChessOnline.instance.groupToAction = ChessGroup.Red;
        ChessOnline.instance.isMeMoveFirst = true;
        ChessOnline.instance.meChessGroup = ChessGroup.Red;
        ChessOnline.instance.chessMode = ChessMode.Posture;
        DorrinexLoader.LoadScene(Scene.game);
    }
    public void OnOnline()
    {
        onlineDialog.gameObject.SetActive(true);
    }
    public void OnLeaderboard()
    {
        LeaderboardManager.instance.ShowLeaderBoard();
    }
    /// <summary>
    /// Both the current panel and about move 2000 left, and about becomes the top of the stack for
    /// OnBackButton to undo.
    /// </summary>
    public void OnAbout()
    {
        StackEffect uiCurrent = stackUI.Pop();
        uiCurrent.left -= 2000;
        stackUI.Push(uiCurrent);

        about.left -= 2000;
        stackUI.Push(about);

        AnalyticsManager.instance.LogEvent("etc", "about", "about", 1);
    }
    public void OnHistory()
    {
        StackEffect uiCurrent = stackUI.Pop();

        uiCurrent.left -= 2000;
        stackUI.Push(uiCurrent);

        history.left -= 2000;
        stackUI.Push(history);

        AnalyticsManager.instance.LogEvent("etc", "history", "history", 1);
    }
    public void OnOptionButton()
    {
        optionDialog.gameObject.SetActive(true);
    }
    /// <summary>
    /// Popping the top panel and the one below, moving each 2000 right, then pushing back only the
    /// lower one undoes exactly one OnAbout or OnHistory step.
    /// </summary>
    public void OnBackButton()
    {
        if (stackUI.Count > 1)
        {
            StackEffect uiCurrent = stackUI.Pop();
            uiCurrent.left += 2000;

            uiCurrent = stackUI.Pop();
            uiCurrent.left += 2000;

            stackUI.Push(uiCurrent);
        }
        else if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer))
        {
            Application.Quit();
        }
    }
}
