/*
 * Holds the shared state of the current match in a lazily created singleton. This covers the red
 * and blue piece models, the two players, the side to act, the mode, the AI level and the review
 * data. Other screens set these fields before loading the game scene, as HistoryView does for
 * review mode. Reset puts every piece model on its starting square for the side the player holds.
 * RandomHanziPiece gives the default skin to a random set of piece kinds, and the rest use the
 * Western skin.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class ChessOnline
{

	/// <summary>
	/// Created on first access of instance, or by Init.
	/// </summary>
	private static ChessOnline _instance;

    public List<ChessModel> chessRed = new List<ChessModel>();
    public List<ChessModel> chessBlue = new List<ChessModel>();
	public PlayerModel player1 = new PlayerModel();
	public PlayerModel player2 = new PlayerModel();
	public PlayerModel mePlayer ;

	/// <summary>
	/// Side expected to act next; starts as Red.
	/// </summary>
	public ChessGroup groupToAction = ChessGroup.Red;

	public ChessGroup meChessGroup;

	public bool isMeMoveFirst = true;
	public bool isChessMoving = false;

	public int AILevel { get; set; }

    public ChessMode chessMode { get; set; }
	public string reviewModeData { get; set; }

	/// <summary>
	/// Piece kinds currently shown with the default skin, in the order they were picked.
	/// RandomHanziPiece trims this list from its end.
	/// </summary>
	private List<ChessType> hanziPieceList= new List<ChessType>();



	public ChessOnline()
	{
	}
	/// <summary>
	/// Any access goes through Init when no instance exists yet, so the player starts on the red
	/// side.
	/// </summary>
	public static ChessOnline instance 
	{
		get 
		{
			if (_instance == null)
			{
				Init();
			}
			return _instance;
		}
	}
		
	public static void Init()
	{
        if (_instance == null)
            _instance = new ChessOnline();
        // Runs even when an instance already exists, so calling Init again resets the player's
        // side to Red.
        _instance.SetChessGroupForMe(ChessGroup.Red);
        GameData g = GameData.GetData();
	}

	public void SetChessGroupForMe(ChessGroup chessGroup)
	{
        meChessGroup = chessGroup;
	}

    /// <summary>
    /// Returns the first model of the given type in that side's list. Returns null when none
    /// matches or when the group is neither Blue nor Red.
    /// </summary>
    public ChessModel GetChessById(ChessGroup groupId, ChessType id)
    {

        if (groupId == ChessGroup.Blue)
        {
            foreach (var chessItem in chessBlue)
            {
                if (chessItem.type == id)
                    return chessItem;
            }
        }
        else if(groupId == ChessGroup.Red)
        {
            foreach (ChessModel chessItem in chessRed)
            {
                if (chessItem.type == id)
                    return chessItem;
            }
        }

        return null;
    }

    public ChessModel GetChessById(int groupId, int id)
    {
        // Casts raw ints to the enums, so undefined values fall through to a null result.
        return GetChessById((ChessGroup)groupId, (ChessType)id);
    }

    /// <summary>
    /// The start squares are given with row 0 as the home rank. The side that does not belong to
    /// the player is mirrored to row MAX_ROW - 1 - y, so the player's side stays at row 0 and
    /// the other side is moved to the far edge.
    /// </summary>
    public void Reset()
    {

        foreach (ChessModel item in chessRed)
        {
            SetFirstPosition(item);
            // Red is mirrored only when the player holds Blue.
            if (meChessGroup == ChessGroup.Blue)
            {
                item.y = (byte)(BoardManager.MAX_ROW - 1 - item.y);
            }
        }

        foreach (ChessModel item in chessBlue)
        {
            SetFirstPosition(item);
            // Blue is mirrored whenever the player does not hold Blue, so with the default Red
            // side blue ends up on the far rows. For instance, a cannon set to row 2 moves to row
            // MAX_ROW - 3.
            if (meChessGroup != ChessGroup.Blue)
            {
                item.y = (byte)(BoardManager.MAX_ROW - 1 - item.y);
            }
        }
    }

    /// <summary>
    /// Pieces use columns 0 to 8, and each numbered pair is placed symmetrically, such as Horse1 at
    /// 1 and Horse2 at 7 (8 - 1). Cannons go to row 2 and soldiers to row 3. A type with no case
    /// keeps its old coordinates.
    /// </summary>
    private void SetFirstPosition(ChessModel item)
    {
        switch (item.type)
        {
            case ChessType.General:
                item.x = 4;
                item.y = 0;
                break;
            case ChessType.Advisor1:
                item.x = 3;
                item.y = 0;
                break;
            case ChessType.Advisor2:
                item.x = 5;
                item.y = 0;
                break;
            case ChessType.Elephant1:
                item.x = 2;
                item.y = 0;
                break;
            case ChessType.Elephant2:
                item.x = 6;
                item.y = 0;
                break;
            case ChessType.Horse1:
                item.x = 1;
                item.y = 0;
                break;
            case ChessType.Horse2:
                item.x = 7;
                item.y = 0;
                break;
            case ChessType.Chariot1:
                item.x = 0;
                item.y = 0;
                break;
            case ChessType.Chariot2:
                item.x = 8;
                item.y = 0;
                break;
            case ChessType.Cannon1:
                item.x = 1;
                item.y = 2;
                break;
            case ChessType.Cannon2:
                item.x = 7;
                item.y = 2;
                break;
            case ChessType.Soldier1:
                item.x = 0;
                item.y = 3;
                break;
            case ChessType.Soldier2:
                item.x = 2;
                item.y = 3;
                break;
            case ChessType.Soldier3:
                item.x = 4;
                item.y = 3;
                break;
            case ChessType.Soldier4:
                item.x = 6;
                item.y = 3;
                break;
            case ChessType.Soldier5:
                item.x = 8;
                item.y = 3;
                break;

        }

    }

    /// <summary>
    /// The type is only a key for a piece kind, and only General and the types ending in 1 are
    /// matched. The skin goes to every piece of both sides whose object reports that kind. Any
    /// other type, such as Horse2, changes nothing.
    /// </summary>
    void SetChessSkin(ChessType type, ChessSkin skin)
    {
        switch (type)
        {

            case ChessType.General:
                foreach (ChessModel item in chessRed)
                {
                    if (item.monoObject.IsKing())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }

                foreach (ChessModel item in chessBlue)
                {
                    if (item.monoObject.IsKing())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }
                break;

            case ChessType.Advisor1:


                foreach (ChessModel item in chessRed)
                {
                    if (item.monoObject.IsAdvisor())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }

                foreach (ChessModel item in chessBlue)
                {
                    if (item.monoObject.IsAdvisor())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }

                break;

            case ChessType.Elephant1:
                foreach (ChessModel item in chessRed)
                {
                    if (item.monoObject.IsElephant())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }

                foreach (ChessModel item in chessBlue)
                {
                    if (item.monoObject.IsElephant())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }
                break;

            case ChessType.Horse1:
                foreach (ChessModel item in chessRed)
                {
                    if (item.monoObject.IsHorse())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }

                foreach (ChessModel item in chessBlue)
                {
                    if (item.monoObject.IsHorse())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }
                break;
            case ChessType.Chariot1:
                foreach (ChessModel item in chessRed)
                {
                    if (item.monoObject.IsChariot())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }

                foreach (ChessModel item in chessBlue)
                {
                    if (item.monoObject.IsChariot())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }
                break;
            case ChessType.Cannon1:

                foreach (ChessModel item in chessRed)
                {
                    if (item.monoObject.IsCannon())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }

                foreach (ChessModel item in chessBlue)
                {
                    if (item.monoObject.IsCannon())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }
                break;
            case ChessType.Soldier1:


                foreach (ChessModel item in chessRed)
                {
                    if (item.monoObject.IsSolder())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }

                foreach (ChessModel item in chessBlue)
                {
                    if (item.monoObject.IsSolder())
                    {
                        item.monoObject.OnChessSkinChange((int)skin);
                    }
                }
                break;

        }
    }

	public void RandomHanziPiece( int hanziCount)
	{
		// Counts above 7 are refused because there are only seven piece kinds to pick from.
		if ((hanziCount < 0) || (hanziCount > 7))
		{
			return;
		}
		//clear default
		while ( hanziCount <  hanziPieceList.Count )
		{
			// The kinds picked most recently are reverted to Western first, until the list is no
			// longer than hanziCount. For example, going from [General, Horse1, Cannon1] to 1
			// reverts Cannon1, then Horse1, and keeps General.
			ChessType type = hanziPieceList[hanziPieceList.Count - 1];
			SetChessSkin(type, ChessSkin.Western);

			hanziPieceList.RemoveAt(hanziPieceList.Count - 1);

		}

		if(hanziCount == 0)
		{
            // A count of 0 restyles every piece directly rather than by kind, then stops.
            foreach (ChessModel item in chessRed)
            {
                item.monoObject.OnChessSkinChange((int)ChessSkin.Western);
            }

            foreach (ChessModel item in chessBlue)
            {
                item.monoObject.OnChessSkinChange((int)ChessSkin.Western);
            }
			return;
		}

        // The seven kind keys that SetChessSkin accepts.
        List<ChessType> listItem= new List<ChessType>(){ChessType.General, ChessType.Advisor1, ChessType.Elephant1, ChessType.Horse1, ChessType.Chariot1, ChessType.Cannon1, ChessType.Soldier1};

		// Kinds already in the list are removed from the candidates so none is picked twice.
		// Removing inside the loop works because the loop breaks right after.
		foreach (ChessType item in hanziPieceList)
		{
			foreach (ChessType another in listItem)
			{
				if (item == another)
				{
					listItem.Remove (another);
					break;
				}
			}
		}

		// Only the shortfall is drawn. With three kinds kept and hanziCount 5, two more are picked
		// from the remaining four candidates.
		hanziCount -= hanziPieceList.Count;

		while (hanziCount > 0)
		{
			// Random.Range with int bounds excludes the upper bound, so the index always falls
			// inside listItem.
			int randomIndex = UnityEngine.Random.Range(0, listItem.Count);
			ChessType random = listItem[randomIndex];
			hanziPieceList.Add (random);
			SetChessSkin(random, ChessSkin.Default);

			listItem.RemoveAt(randomIndex);

			hanziCount--;
		}
	}

}
