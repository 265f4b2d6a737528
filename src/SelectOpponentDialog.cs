/*
 * Offline opponent picker. Each difficulty button sets the engine level, builds an
 * OfflineModeOpponent from the name and avatar at the matching index, and hides the dialog. The
 * callback given to Show then receives that opponent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the data for the chosen offline opponent that is passed to Show's callback.
/// </summary>
public class OfflineModeOpponent
{
	public string Name { get; set; }
	public int AILevel { get; set; }
	public Texture avatar { get; set; }
}

public class SelectOpponentDialog : MonoBehaviour {

	public Text[] name;
	public RawImage[] avatar;
	
	private System.Action<OfflineModeOpponent> _callback;

	/// <summary>
	/// Maps engine levels 2, 4, 7, 8, 9 and 10 to button indexes 0 through 5. Any other level, 1
	/// included, falls through to index 0.
	/// </summary>
	public int GetAIIndex(int aiLevel) {

		switch (aiLevel) {
		case 2: return 0;
		case 4: return 1;
		case 7: return 2;
		case 8: return 3;
		case 9: return 4;
		case 10: return 5;
		default: return 0;
		}
	}
	
	#region event functions
	
	/// <summary>
	/// The name and avatar arrays need at least six entries, one per button, with Easy at index 0.
	/// </summary>
	public void OnEasy()
	{
		// The engine is given ChessOnline.AILevel, which is set just before this call.
		ChessOnline.instance.AILevel = 2;
		AIEngine.SetDifficultyLevel(ChessOnline.instance.AILevel);

		var opponent = new OfflineModeOpponent ();
		opponent.AILevel = 1;
		opponent.Name = name [0].text.ToString ();
		opponent.avatar = avatar [0].texture;
		HideDialog (opponent);
	}
	
	public void OnNormal()
	{
		ChessOnline.instance.AILevel = 4;
		AIEngine.SetDifficultyLevel(ChessOnline.instance.AILevel);

		var opponent = new OfflineModeOpponent ();
		opponent.AILevel = 4;
		opponent.Name = name [1].text.ToString ();
		opponent.avatar = avatar [1].texture;
		HideDialog (opponent);
	}
	
	public void OnHard()
	{
		ChessOnline.instance.AILevel = 7;
		AIEngine.SetDifficultyLevel(ChessOnline.instance.AILevel);

		var opponent = new OfflineModeOpponent ();
		opponent.AILevel = 7;
		opponent.Name = name [2].text.ToString ();
		opponent.avatar = avatar [2].texture;
		HideDialog (opponent);
	}
	
	public void OnVeryHard()
	{
		ChessOnline.instance.AILevel = 8;
		AIEngine.SetDifficultyLevel(ChessOnline.instance.AILevel);

		var opponent = new OfflineModeOpponent ();
		opponent.AILevel = 8;
		opponent.Name = name [3].text.ToString ();
		opponent.avatar = avatar [3].texture;
		HideDialog (opponent);
	}
	
	public void OnNightMare()
	{
		ChessOnline.instance.AILevel = 9;
		AIEngine.SetDifficultyLevel(ChessOnline.instance.AILevel);

		var opponent = new OfflineModeOpponent ();
		opponent.AILevel = 9;
		opponent.Name = name [4].text.ToString ();
		opponent.avatar = avatar [4].texture;
		HideDialog (opponent);
	}
	
	public void OnLegendary()
	{
		ChessOnline.instance.AILevel = 10;
		AIEngine.SetDifficultyLevel(ChessOnline.instance.AILevel);

		var opponent = new OfflineModeOpponent ();
		opponent.AILevel = 10;
		opponent.Name = name [5].text.ToString ();
		opponent.avatar = avatar [5].texture;
		HideDialog (opponent);
	}
	
	#endregion

	/// <summary>
	/// Hides the dialog before calling the callback, then plays the battle start sound and shows
	/// the localized "fighting" text.
	/// </summary>
	void HideDialog(OfflineModeOpponent data) {
		
		gameObject.SetActive (false);
		
		if (_callback != null) {
			_callback(data);
		}
		
		MonoSingleton<AudioManager>.instance.Play(AudioListing.Battle_Start);
		MonoSingleton<MsgText>.instance.Show(MonoSingleton<LanguageManager>.instance.GetStringByKey("fighting"), 1f);
	}

	public void Show(System.Action<OfflineModeOpponent> callback) {

		// Replaces any earlier callback.
		_callback = callback;
		gameObject.SetActive (true);
	}
}
