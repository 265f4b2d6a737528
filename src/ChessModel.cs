/// <summary>
/// The board state of one piece: its side, kind, scene object and point (column x, row y).
/// </summary>
public class ChessModel
{
	public ChessGroup chessGroup;
	public ChessType type;
	public Chess monoObject;
	public byte x;
	public byte y;
}
