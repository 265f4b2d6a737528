/*
 * Check tests for a board stored as a [row, column] array of Chess pieces, built on each piece's
 * GetMovablePoint. IsChecking asks whether one side can reach the other side's General.
 * IsCheckMatch tries every move of a side on a copy of the board and uses IsChecking to see
 * whether any of those moves lifts the threat.
 */
using UnityEngine;
using System.Collections.Generic;

public class Algorithm
{
	public Algorithm()
	{
	}

	public static bool IsChecking(Chess[,] matrix, ChessGroup groupToCheck)
	{
		ChessGroup enemyGroup = ChessGroup.Blue;
		if (groupToCheck == ChessGroup.Blue)
		{
			enemyGroup = ChessGroup.Red;
		}
		// Advisors and Elephants are skipped, so their moves never count as giving check.
		List<ChessType> murderousCheck = new List<ChessType>(){ChessType.Advisor1, ChessType.Advisor2, ChessType.Elephant1, ChessType.Elephant2};
		for (int y = 0; y < BoardManager.MAX_ROW; y++)
		{
			for(int x = 0; x < BoardManager.MAX_COL; x++)
			{
				Chess chess = matrix[y,x];
				if (chess == null)
				{
					continue;
				}
				if (chess.chessGroup != groupToCheck)
				{
					continue;
				}
				if (murderousCheck.Contains(chess.chessType)) 
				{
					continue;
				}
				List<Vector2> movablePoints = chess.GetMovablePoint(matrix);
				foreach (Vector2 point in movablePoints)
				{
					Chess enemy = matrix[(int)point.y,(int)point.x];
					if (enemy != null)
					{
						if (enemy.chessGroup == enemyGroup)
						{
							if (enemy.chessType == ChessType.General)
							{	
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	public static bool IsCheckMatch(Chess[,] matrix, ChessGroup groupToCheck)
	{
		// This is a shallow copy. Moves are tried on board while matrix stays untouched, and
		// GetMovablePoint still reads the original.
		Chess[,] board = new Chess[BoardManager.MAX_ROW,BoardManager.MAX_COL];
		System.Array.Copy(matrix, 0, board, 0, matrix.Length);
		ChessGroup enemyGroup = ChessGroup.Blue;
		if (groupToCheck == ChessGroup.Blue)
		{
			enemyGroup = ChessGroup.Red;
		}
		for (int y = 0; y < BoardManager.MAX_ROW; y++)
		{
			for(int x = 0; x < BoardManager.MAX_COL; x++)
			{
				Chess chess = matrix[y,x];
				if (chess == null)
				{
					continue;
				}
				if (chess.chessGroup != groupToCheck)
				{
					continue;
				}
				List<Vector2> movablePoints = chess.GetMovablePoint(matrix);
				// Each candidate move is made on the copy and the opponent is tested for check.
				// The target square and the origin are restored before the next try, and the first
				// move that leaves no check returns false.
				foreach (Vector2 point in movablePoints)
				{ 
					board[(int)chess.chessModel.y, (int)chess.chessModel.x] = null;
					Chess enemy = board[(int)point.y,(int)point.x];
					board[(int)point.y,(int)point.x] = chess;
					if (IsChecking(board, chess.chessGroup == ChessGroup.Blue  ? ChessGroup.Red : ChessGroup.Blue))
					{
						//do nothing
					}
					else
					{
						return false;
					}
					board[(int)point.y,(int)point.x] = enemy;
					board[(int)chess.chessModel.y, (int)chess.chessModel.x] = chess;
	
				}
			}
		}
		// Reached only when every move leaves the General attacked. This includes the case where
		// groupToCheck has no pieces or no moves.
		return true;
	}
}
