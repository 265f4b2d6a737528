/*
 * A chapter and level button: SetLevel shows the level number and its solved and selected marks,
 * and OnChoice records the choice and starts a game.
 */
using UnityEngine;
using UnityEngine.UI;

public class PostureModelView : MonoBehaviour
{
    public Image resolvedImg;
    public Text levelTxt;
    public Image flash;

    public int Chapter { get; set; }
    public int Level { get; set; }

    /// <summary>
    /// Level is 0-based but shown 1-based, so level 0 reads "1". Chapter must already be set, since
    /// the flash shows only when both chapter and level match the saved selection.
    /// </summary>
    public void SetLevel(int l, bool isResolved = false)
    {
        Level = l;
        levelTxt.text = (l + 1).ToString();

        if (isResolved)
        {
            resolvedImg.gameObject.SetActive(true);
        }
        else
        {
            resolvedImg.gameObject.SetActive(false);
        }

        if (Chapter == GameData.GetData().selectingChapter && Level == GameData.GetData().selectingLevel)
        {
            flash.gameObject.SetActive(true);
        }
        else
        {
            flash.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Saves the selection before loading the game scene, with Red set to move first.
    /// </summary>
    public void OnChoice()
    {
        GameData.GetData().selectingLevel = Level;
        GameData.GetData().selectingChapter = Chapter;
        GameData.GetData().Save();
        ChessOnline.instance.groupToAction = ChessGroup.Red;
        ChessOnline.instance.isMeMoveFirst = true;
        DorrinexLoader.LoadScene(Scene.game);
    }
}
