/*
 * One row of the history list. SetData fills its labels from a HistoryData record, and OnChoice
 * opens that game in review mode.
 */
using UnityEngine;
using UnityEngine.UI;
using HistoryModule;

public class HistoryView : MonoBehaviour {

	public Text winOrLose;
	public Text matchName;
	public Text timeAgo;
	private HistoryData data;

	// Use this for initialization
	void Start () {
	
	}

	public void OnChoice()
	{
		Debug.Log ("Choice " + data.id);
		ChessOnline.instance.isChessMoving = false;
		// A whoMoveFirst of 0 means red starts. The player is always put on the red side for
		// review, and the saved move data and AI level go to the shared match state before the
		// game scene loads.
		ChessOnline.instance.groupToAction = (data.whoMoveFirst == 0) ? ChessGroup.Red:ChessGroup.Blue;
		ChessOnline.instance.isMeMoveFirst = (ChessOnline.instance.groupToAction == ChessGroup.Red);
		ChessOnline.instance.meChessGroup = ChessGroup.Red;
		ChessOnline.instance.chessMode = ChessMode.Review;
		ChessOnline.instance.reviewModeData = data.data;
		ChessOnline.instance.AILevel = data.level;
		DorrinexLoader.LoadScene(Scene.game);
	}

	public void SetData( HistoryData data)
	{
		this.data = data;
		int status = data.win;
		// A win of 0 shows red text and any other value shows blue, while only 1 gets the win
		// label.
		if (status == 0) {
			winOrLose.color = new Color (255 / 255f, 84 / 255f, 84 / 255f);
		} else {
			winOrLose.color = new Color (84 / 255f, 177 / 255f , 1);
		}
		winOrLose.text = LanguageManager.instance.GetStringByKey((status == 1) ? "win_status" : "lose_status");
		matchName.text = data.name;
		string ago = DateUtils.GetTimeAgo (data.createDate);
		// The count and the key are split apart. For "~" there is no second part, so the index
		// throws and the catch shows "~" unchanged.
		string[] splited = ago.Split ('|');
		try{
			timeAgo.text = string.Format (LanguageManager.instance.GetStringByKey(splited[1]), splited[0]);
		}catch{
			timeAgo.text = ago;
		}
	}

}
