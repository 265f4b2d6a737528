/*
 * Result panel for a posture puzzle. Show builds the title from the selected chapter and level,
 * and on a win it records the puzzle as resolved and moves the selection on to the next one. The
 * chapter and level that were played are kept in fields, so replaying still works after the
 * selection has moved on.
 */
using UnityEngine;
using UnityEngine.UI;

public class PostureResultDialog : MonoBehaviour
{
	
	public Text title;
	public Text messageWin;
	public Text messageLose;
	public Button nextButton;
	
	/// <summary>
	/// Set only after winning the last level of the last chapter. It sends Next to the menu.
	/// </summary>
	private bool shouldGoToMenu;
	private int chapter;
	private int level;
	
	#region properties
	
	public bool IsWin {
		get;
		set;
	}
	
	#endregion
	
	public void Show()
	{
		chapter = GameData.GetData().selectingChapter;
		level = GameData.GetData().selectingLevel;
		
		if (chapter == 0) {
			title.text = MonoSingleton<LanguageManager>.instance.GetStringByKey("beginner") + " ";
		} else {
			// Chapter 0 is labelled beginner. Other chapters show their number, and levels are
			// shown one-based.
			title.text = MonoSingleton<LanguageManager>.instance.GetStringByKey("chapter") + " " + (chapter).ToString() + " ";
		}
		
		title.text += MonoSingleton<LanguageManager>.instance.GetStringByKey("level") + " " + (level + 1).ToString();
		
		if (IsWin)
		{
			// Chapters 0 to 3 advance. A win in chapter 4 or above changes nothing and records
			// nothing.
			var maxChapter = 4;
			if (chapter < maxChapter)
			{
				var maxLevel = PostureChess.CurrentChapter.Count;
				// Worked example: a chapter with 5 levels, won at level 4, gives 5 >= 5, so play
				// moves to the next chapter at level 0. If that chapter would be 4, Next goes to
				// the menu instead.
				if ((level + 1) >= maxLevel) {
					
					if ((chapter + 1) >= maxChapter) {
						
						shouldGoToMenu = true;
						
					} else {
						
						GameData.GetData().selectingChapter ++;
						GameData.GetData().selectingLevel = 0;
					}
					
				} else {
					
					GameData.GetData().selectingLevel ++;
				}
				
				GameData.GetData().postureData.AddResolved(chapter, level);
				GameData.GetData().Save();
			}
			
		} else {
			
			// A loss disables Next, so only Replay or Menu lead on.
			nextButton.interactable = false;
		}

		messageWin.gameObject.SetActive (IsWin);
		messageLose.gameObject.SetActive (!IsWin);
		
		gameObject.SetActive(true);
	}
	
	#region event functions
	
	public void OnMenu()
	{
		DorrinexLoader.LoadScene(Scene.menu);
	}
	
	public void OnReplay()
	{
		// Restores the puzzle that was just played, because Show may already have advanced the
		// selection.
		GameData.GetData().selectingChapter = this.chapter;
		GameData.GetData().selectingLevel = this.level;
		
		DorrinexLoader.LoadScene(Scene.game);
	}
	
	public void OnNext()
	{
		if (shouldGoToMenu) {
			
			DorrinexLoader.LoadScene(Scene.menu);
			
		} else {
			
			// Each new puzzle starts with Red to act and the player moving first.
			ChessOnline.instance.groupToAction = ChessGroup.Red;
			ChessOnline.instance.isMeMoveFirst = true;
			DorrinexLoader.LoadScene(Scene.game);
		}
	}
	
	#endregion
}
