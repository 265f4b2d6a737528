using ZaldeTro;

/// <summary>
/// The game scene's side of online play. Moves travel in red's view: a blue player's rows are
/// mirrored on the way out and back. The server echoes each move to both players, and the board
/// moves only on that echo.
/// </summary>
public class GameSceneOnlineManager : AbstractHandler
{
	public static GameSceneOnlineManager instance;

	protected new void Awake()
	{
		instance = this;
		base.Awake();
	}

	public void OnReady()
	{
		CommonMessage cm = new CommonMessage ();
		cm.flag = 8;

		Websocket.instance.Send (cm);
	}

	public void OnChessMoved(Chess chess, int x, int y)
	{
		MoveMessage mm = new MoveMessage ();
		mm.move = GB.ChessMoveToInt(chess.chessModel.x, Mirror(chess.chessModel.y), x, Mirror(y));

		Websocket.instance.Send (mm);
	}

	public override void OnHandleMessage(BaseMessage msg) {

		if (msg is CommonResultMessage) {

			CommonResultMessage data = (CommonResultMessage)msg;
			if (data.RequestFlag == 8 && data.Code == 0)
				BoardManager.instance.StartOnlineGame();

		} else if (msg is MoveResultMessage) {

			int fromX, fromY, toX, toY;
			GB.IntToChessPoint(((MoveResultMessage)msg).move, out fromX, out fromY, out toX, out toY);
			BoardManager.instance.OnRemoteMove(fromX, Mirror(fromY), toX, Mirror(toY));
		}
	}

	/// <summary>
	/// Turns a row between red's view and the player's own; the same step both ways.
	/// </summary>
	int Mirror(int y)
	{
		return ChessOnline.instance.meChessGroup == ChessGroup.Blue ? BoardManager.MAX_ROW - 1 - y : y;
	}
}
