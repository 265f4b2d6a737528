/*
 * Shared enums and plain data types used across the game: audio cues, sides, game modes, skins,
 * piece kinds, languages, difficulty levels, saved-game state and an AI move.
 */
using System;
using UnityEngine;
public enum AudioListing
{
    Move,
    Hit,
    Select,
    Check,
    Lost,
    Win,
    Battle_Start
}
public enum ChessGroup { Red = 1, Blue = 2 }
public enum ChessMode { SinglePlayer, TwoPlayer, Posture, Online, Review }
public enum ChessSkin { Default, Western }
/// <summary>
/// Numbering starts at 1, so General is 1, Advisor1 is 2 and Soldier5 is 16.
/// </summary>
public enum ChessType
{
    General = 1,
    Advisor1,
    Advisor2,
    Elephant1,
    Elephant2,
    Horse1,
    Horse2,
    Chariot1,
    Chariot2,
    Cannon1,
    Cannon2,
    Soldier1,
    Soldier2,
    Soldier3,
    Soldier4,
    Soldier5
}
public enum LanguageType { en, vi, cn, tw, jp }
public enum OfflineMode { Easy, Normal, Hard, VeryHard }

[Serializable]
public struct SavedGameData
{
    public bool isMeMoveFirst;
    public int[] lastSaveGame;
    public int meTime;
    public int oppTime;
    public bool countMeTime;
    public int meScore;
    public int oppScore;
    public int AIPerson;
}

/// <summary>
/// Holds the start and end squares of one move as Vector2 positions.
/// </summary>
public struct AIMove
{
    public Vector2 fromPos, toPos;
}

public interface IBannerShow
{
    void OnBannerShow();
}
