using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's settings and progress, kept as JSON in PlayerPrefs key "GameData".
/// </summary>
[Serializable]
public class GameData
{
	private static GameData _data;

	public int chessSkin = 0;
	public int hanziCount = 0;
	public int whoMoveFirst = 0;
	public bool music = true;
	public bool sound = true;
	public bool vibrate = true;
	public int selectingChapter = 0;
	public int selectingLevel = 0;
	public PostureData postureData = new PostureData();
	public SavedGameData savedGame;

	/// <summary>
	/// Read once on the first call; later calls return the same instance.
	/// </summary>
	public static GameData GetData()
	{
		if (_data == null)
		{
			string json = PlayerPrefs.GetString("GameData", "");
			_data = json == "" ? new GameData() : JsonUtility.FromJson<GameData>(json);
		}
		return _data;
	}

	public void Save()
	{
		PlayerPrefs.SetString("GameData", JsonUtility.ToJson(this));
		PlayerPrefs.Save();
	}
}

/// <summary>
/// Solved puzzles, each stored as chapter * 100 + level.
/// </summary>
[Serializable]
public class PostureData
{
	public List<int> resolved = new List<int>();

	public void AddResolved(int chapter, int level)
	{
		if (!IsResolved(chapter, level))
			resolved.Add(chapter * 100 + level);
	}

	public bool IsResolved(int chapter, int level)
	{
		return resolved.Contains(chapter * 100 + level);
	}
}
