/*
 * Settings dialog. OnEnable copies the stored GameData values and the language preference into the
 * toggles and the dropdown. Each change handler then writes one field back to GameData and saves
 * at once, and some also push the change to a live manager. OnOKButton closes the dialog after a
 * short delay and unpauses the board when the game scene is active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OptionsDialog : MonoBehaviour
{
	public Toggle defaultSkin;
	public Toggle westernSkin;

	public Dropdown hanziDopdown;

	public Toggle music;
	public Toggle sound;
	public Toggle vibrate;

	public Toggle auto;
	public Toggle ai;
	public Toggle me;

	public Toggle[] languages;

	#region monobehaviour functions
	
	public void OnEnable()
	{
		var data = GameData.GetData();
		// A chessSkin of 0 selects the default skin, and any other value selects the western skin.
		if (data.chessSkin == 0)
		{
			defaultSkin.isOn = true;
		}
		else
		{
			westernSkin.isOn = true;
		}
		
		hanziDopdown.ClearOptions ();
		System.Collections.Generic.List<string> ops = new System.Collections.Generic.List<string> ();
		// Builds seven options for counts 0 through 6, so the dropdown index equals the stored
		// hanziCount.
		for (int i = 0; i <= 6; i++) {
			ops.Add(i + " " + MonoSingleton<LanguageManager>.instance.GetStringByKey("hanzi"));
		}
		
		hanziDopdown.AddOptions(ops);
		
		// Assumes hanziCount is in the range 0 to 6, matching the seven options added above.
		hanziDopdown.value = data.hanziCount;
		
		if (data.music)
		{
			music.isOn = true;
		}
		else
		{
			music.isOn = false;
		}

		if (data.sound)
		{
			sound.isOn = true;
		}
		else
		{
			sound.isOn = false;
		}
		
		if (data.vibrate)
		{
			vibrate.isOn = true;
		}
		else
		{
			vibrate.isOn = false;
		}
		
		// whoMoveFirst uses 0 for auto, 1 for AI and 2 for me. Any other value leaves all three
		// toggles as they were.
		var who = GameData.GetData().whoMoveFirst;
		if (who == 0)
		{
			auto.isOn = true;
		}
		else if (who == 1)
		{
			ai.isOn = true;
		}
		else if (who == 2)
		{
			me.isOn = true;
		}
		
		// Language toggles are matched by GameObject name against the "lang" preference, ignoring
		// case, with "en" as the default. If no name matches, no toggle is turned on.
		var lang = PlayerPrefs.GetString("lang", "en");
		foreach (var langToggle in languages) {
			
			if (langToggle.gameObject.name.ToLower() == lang.ToLower()) {
				langToggle.isOn = true;
			}
		}
	}
	
	#endregion
	
	#region public functions
	
	/// <summary>
	/// A true value stores skin 0 and false stores 1. The board only redraws when a BoardManager
	/// instance exists.
	/// </summary>
	public void OnChessSkinChanged(bool value)
	{
		if (value)
		{
			GameData.GetData().chessSkin = 0;
		}
		else
		{
			GameData.GetData().chessSkin = 1;
		}
		GameData.GetData().Save();
		
		if (BoardManager.instance != null)
		{
			BoardManager.instance.OnChessSkinChange(GameData.GetData().chessSkin);
		}
	}

	/// <summary>
	/// The dropdown index is saved directly as the hanzi count. For example, option "3 …" stores 3.
	/// </summary>
	public void OnWesternPieceWithHanzi(int hanziCount) {

		GameData.GetData().hanziCount = hanziCount;
		GameData.GetData().Save();
		
		if (BoardManager.instance != null)
		{
			BoardManager.instance.OnChessSkinChange(GameData.GetData().chessSkin);
		}
	}
	
	public void OnOKButton()
	{
		StartCoroutine(_WaitToCloseDialog());
	}
	
	#endregion
	
	#region private functions
	
	/// <summary>
	/// Waits 0.1 seconds before hiding the dialog. The board is unpaused only when the active scene
	/// is named "game".
	/// </summary>
	IEnumerator _WaitToCloseDialog()
	{
		yield return new WaitForSeconds(0.1f);
		gameObject.SetActive(false);
		
		var sceneName = SceneManager.GetActiveScene().name;
		if (sceneName == "game")
		{
			BoardManager.instance.isPause = false;
		}
	}
	
	public void OnMusicChanged(bool value)
	{
		GameData.GetData().music = value;
		GameData.GetData().Save();
		
		if (MusicManager.instance != null)
		{
			MusicManager.instance.Turn(value);
		}
	}

	public void OnSoundChanged(bool value)
	{
		GameData.GetData().sound = value;
		GameData.GetData().Save();

		MonoSingleton<AudioManager>.instance.OnTurnAudio (value);
	}
	
	public void OnVibrateChanged(bool value)
	{
		GameData.GetData().vibrate = value;
		GameData.GetData().Save();
	}
	
	/// <summary>
	/// Only the toggle that turns on writes a value. The one turning off is ignored, so the last
	/// selected option wins.
	/// </summary>
	public void OnAutoMoveChanged(bool value)
	{
		if (value)
		{
			GameData.GetData().whoMoveFirst = 0;
			GameData.GetData().Save();
		}
	}
	
	public void OnAIMoveChanged(bool value)
	{
		if (value)
		{
			GameData.GetData().whoMoveFirst = 1;
			GameData.GetData().Save();
		}
	}
	
	public void OnMeMoveChanged(bool value)
	{
		if (value)
		{
			GameData.GetData().whoMoveFirst = 2;
			GameData.GetData().Save();
		}
	}
	
	/// <summary>
	/// Each language handler acts only when its toggle turns on, so switching between toggles
	/// changes the language once.
	/// </summary>
	public void OnLangEnChanged(bool value) {
		
		if (value) {
			
			MonoSingleton<LanguageManager>.instance.OnLanguageChanged(LanguageType.en);
		}
	}
	
	public void OnLangViChanged(bool value) {
		
		if (value) {
			
			MonoSingleton<LanguageManager>.instance.OnLanguageChanged(LanguageType.vi);
		}
	}

	
	public void OnLangCnChanged(bool value) {
		
		if (value) {
			
			MonoSingleton<LanguageManager>.instance.OnLanguageChanged(LanguageType.cn);
		}
	}
	
	public void OnLangTwChanged(bool value) {
		
		if (value) {
			
			MonoSingleton<LanguageManager>.instance.OnLanguageChanged(LanguageType.tw);
		}
	}
	
	public void OnLangJpChanged(bool value) {
		
		if (value) {
			
			MonoSingleton<LanguageManager>.instance.OnLanguageChanged(LanguageType.jp);
		}
	}
	#endregion
}
