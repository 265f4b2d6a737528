/*
 * Runs the board for a nine-column, ten-row Chinese chess game. It keeps a grid of piece
 * components indexed [row, column], turns a tapped piece into highlighted legal targets, and
 * passes the turn between the human, a second local player, a remote player or the AI engine. A
 * move starts in MoveChess, which records it in UIManager.instance.MoveState, tells AIEngine about
 * it and empties the piece's old cell; the public OnChessFinishMove then fills the destination,
 * detects check and checkmate, and hands the turn over through SwitchMoving. Much of the state
 * lives in static or singleton objects (ChessOnline.instance, staticAIMove, instance), so Awake
 * must run before Start and OnDestroy resets them. Undo, saved-game restore and match review all
 * rebuild the board with Reset and then replay the recorded move list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Threading;

public class BoardManager : MonoBehaviour
{

    #region local variables
    /// <summary>
    /// Board size in cells; IsOnBoard accepts x in 0..8 and y in 0..9, matching the [10, 9] arrays
    /// used throughout.
    /// </summary>
    public const int MAX_COL = 9;
    public const int MAX_ROW = 10;
    /// <summary>
    /// World-unit distance between neighbouring cells, used by GetBoardPosition.
    /// </summary>
    public const float SPACE = 0.84f;

    /// <summary>
    /// Sprite sorting orders; LAYER_SELECT_SIGNAL is given to the last-move markers in
    /// SetMoveSignal.
    /// </summary>
    public const int LAYER_CHESS_NORMAL = 1;
    public const int LAYER_SELECT_SIGNAL = 11;
    public const int LAYER_MOVING_CHESS = 10;

    /// <summary>
    /// Packed move handed from the background AI thread to FixedUpdate, in the format decoded by
    /// GB.IntToChessPoint; zero means no move is waiting.
    /// </summary>
    public static int staticAIMove = 0;

    /// <summary>
    /// A fresh Guid is made in every Awake, so each board instance gets its own value; AIThread
    /// reads it when it starts.
    /// </summary>
    public static Guid Session { get; set; }

    [HideInInspector]
    public Chess SelectingChess;
    [HideInInspector]
    public Vector2 originPos = new Vector2(-3.36f, -3.78f);
    [HideInInspector]
    public Chess[,] ChessMatrix = new Chess[10, 9];

    /// <summary>
    /// While true, SelectChess and Undo do nothing; Start sets it, and StartGame, StartPosture,
    /// StartOnlineGame or OnNewNextGame clear it.
    /// </summary>
    public bool isPause;

    public static BoardManager instance { get; set; }


    public MoveablePoint bluePoint;
    public MoveablePoint redPoint;
    [HideInInspector]
    public List<MoveablePoint> currentPointRed = new List<MoveablePoint>();
    [HideInInspector]
    public List<MoveablePoint> currentPointBlue = new List<MoveablePoint>();
    public GameObject cantMoveBlue;
    public GameObject cantMoveRed;
    [HideInInspector]
    public List<GameObject> currentCantRed = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> currentCantBlue = new List<GameObject>();
    public SpriteRenderer selectionFlash;

    public SpriteRenderer selectBlueBig;
    public SpriteRenderer selectBlueSmall;
    public SpriteRenderer selectRedBig;
    public SpriteRenderer selectRedSmall;
    [HideInInspector]
    public bool isRedFirstMoved;
    [HideInInspector]
    public bool isBlueFirstMoved;

    public GeneralChess redGeneral;
    public GeneralChess blueGeneral;

    /// <summary>
    /// True after this client has sent its move to the online manager and until the opponent's move
    /// arrives through OnRemoteMove; it stops MoveChess from sending the same move again.
    /// </summary>
    bool isWaitingOnline;
    Thread thread;
    /// <summary>
    /// True while a replay runs; it stops moves from being recorded again, the AI from being
    /// started and end-of-game effects or saves.
    /// </summary>
    bool isReviewing;
    public bool IsPauseReviewing = false;

    #endregion

    #region idle functions

    private void Awake()
    {
        // Sets the singleton and makes sure ChessOnline.instance exists, because Start and every
        // later method read it.
        instance = this;
        Session = System.Guid.NewGuid();
        if(ChessOnline.instance == null)
        {
            ChessOnline.Init();
        }
    }

    // Use this for initialization
    void Start()
    {
        // The board stays inert after Start until one of the start methods clears this flag.
        isPause = true;
        Reset();
        // for change chess skin hanzi
        if (GameData.GetData().chessSkin == 1)
        {
            // With skin 1 this call uses count 0 first; OnChessSkinChange below then calls it
            // again with the stored hanziCount.
            ChessOnline.instance.RandomHanziPiece(0);
        }
        OnChessSkinChange(GameData.GetData().chessSkin);
    }

    #endregion

    #region public functions
    /// <summary>
    /// initialize for ai game
    /// </summary>
    public void StartGame(bool fromSave = false)
    {
        isPause = false;
        // If the opponent opens, their clock starts; for a new game the AI is asked to move at
        // once, but when resuming a save the AI is not started here.
        if (ChessOnline.instance.groupToAction != ChessOnline.instance.meChessGroup)
        {
            UIManager.instance.CountOppTime();
            if (!fromSave)
            {
                AIGo();
            }
        }
        else
        {
            UIManager.instance.CountMeTime();
        }
        if (fromSave)
        {
            // Replays the saved move list on top of the board that Start set up with Reset.
            RestoreState();
        }
    }

    // posture mode
    public void StartPosture()
    {
        int chapter = GameData.GetData().selectingChapter;
        int level = GameData.GetData().selectingLevel;
        // Built in parallel and swapped in at the end, so pieces can be moved without overwriting
        // cells whose old occupants are still being looked up.
        Chess[,] tempChess = new Chess[10, 9]; // The new position 

        // Set all chess to inactive
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (ChessMatrix[i, j] != null)
                    ChessMatrix[i, j].gameObject.SetActive(false);
            }
        }

        // Read data to raw array
        int[] data = PostureChess.GetData(chapter, level);
        if (data == null)
        {
            Debug.Log("something went wrong");
        }
        byte[] rawData = new byte[data.Length];
        // The level data is read as groups of four ints: piece code, target column, target row,
        // side. Example: a group 4, 0, 9, 1 asks GetPieceById for an inactive chariot whose
        // chessGroup value is 2, and places it at column 0, row 9.
        for (int i = 0; i < data.Length; i += 4)
        {
            int pieceId = data[i];
            int toX = data[i + 1];
            int toY = data[i + 2];
            int isRedInt = data[i + 3];
            rawData[i] = (byte)pieceId;
            rawData[i + 1] = (byte)toX;
            rawData[i + 2] = (byte)toY;
            rawData[i + 3] = (byte)isRedInt;
            Chess chessPiece = GetPieceById(pieceId, isRedInt);
            chessPiece.gameObject.SetActive(true);
            // Clears the piece's old cell in the live grid; the scan below removes the pieces that
            // were not used by the level.
            ChessMatrix[chessPiece.chessModel.y, chessPiece.chessModel.x] = null;
            chessPiece.chessModel.x = (byte)toX;
            chessPiece.chessModel.y = (byte)toY;
            tempChess[toY, toX] = chessPiece;
        }
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (ChessMatrix[i, j] != null)
                {
                    if (!ChessMatrix[i, j].gameObject.activeSelf)
                    {
                        ChessMatrix[i, j] = null;
                    }
                }
            }
        }
        // The engine gets the same four-byte groups, so it starts from exactly the position shown
        // on screen.
        AIEngine.InitPosture(rawData);
        ChessMatrix = tempChess;
        isPause = false; // start the game

        UIManager.instance.CountMeTime();
    }

    /// <summary>
    /// Show prepare online game UI and wait for other player
    /// </summary>
    public void PrepareOnlineGame()
    {

    }

    /// <summary>
    /// Initialize and start server mode when both of player have sent ready signal
    /// </summary>
    public void StartOnlineGame()
    {
        isPause = false;
        UIManager.instance.readyButton.gameObject.SetActive(false);
        AudioManager.instance.Play(AudioListing.Battle_Start);
        MsgText.instance.Show(LanguageManager.instance.GetStringByKey("fighting"), 1);
    }

    /// <summary>
    /// Move chess from remote player
    /// </summary>
    /// <param name="fromX"></param>
    /// <param name="fromY"></param>
    /// <param name="toX"></param>
    /// <param name="toY"></param>
    public void OnRemoteMove(int fromX, int fromY, int toX, int toY)
    {
        // A remote move is ignored unless both cells are on the board, a piece sits on the source,
        // it belongs to the side whose turn it is, and the target is one of that piece's movable
        // points.
        if (!IsOnBoard(fromX, fromY) || !IsOnBoard(toX, toY))
        {
            return;
        }
        if (ChessMatrix[fromY, fromX] != null)
        {
            Chess chess = ChessMatrix[fromY, fromX];
            if (chess.chessGroup == ChessOnline.instance.groupToAction && IsMovablePoint(chess, toX, toY))
            {
                SelectingChess = chess;
                // fromRemote=true makes MoveChess commit the move locally even in Online mode.
                MoveChess(toX, toY, true);
                isWaitingOnline = false;
            }
        }
    }
    #endregion


    #region private functions
    bool IsOnBoard(int x, int y)
    {
        return x >= 0 && x < MAX_COL && y >= 0 && y < MAX_ROW;
    }

    bool IsMovablePoint(Chess chess, int x, int y)
    {
        // Points are truncated to int before comparing with the requested cell.
        foreach (Vector2 point in chess.GetMovablePoint())
        {
            if ((int)point.x == x && (int)point.y == y)
                return true;
        }
        return false;
    }

    // Get chess from posture chess, used for start posture level
    Chess GetPieceById(int piece, int groupId)
    {
        Chess chessReturn = null;
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (ChessMatrix[i, j] == null)
                    continue;
                // Matches only hidden pieces, compares the side as chessGroup's integer value
                // against groupId + 1, and returns the first hit in row-major order. Piece codes
                // 0..6 choose king, advisor, elephant, horse, chariot, cannon and soldier; any
                // other code, or no remaining piece, gives null.
                if (!ChessMatrix[i, j].gameObject.activeSelf && ((int)ChessMatrix[i, j].chessGroup) == (groupId + 1))
                {
                    switch (piece)
                    {
                        case 0:
                            if (ChessMatrix[i, j].IsKing())
                                return ChessMatrix[i, j];
                            break;
                        case 1:
                            if (ChessMatrix[i, j].IsAdvisor())
                                return ChessMatrix[i, j];
                            break;
                        case 2:
                            if (ChessMatrix[i, j].IsElephant())
                                return ChessMatrix[i, j];
                            break;
                        case 3:
                            if (ChessMatrix[i, j].IsHorse())
                                return ChessMatrix[i, j];
                            break;
                        case 4:
                            if (ChessMatrix[i, j].IsChariot())
                                return ChessMatrix[i, j];
                            break;
                        case 5:
                            if (ChessMatrix[i, j].IsCannon())
                                return ChessMatrix[i, j];
                            break;
                        case 6:
                            if (ChessMatrix[i, j].IsSolder())
                                return ChessMatrix[i, j];
                            break;
                    }
                }
            }
        }
        if (chessReturn == null)
            Debug.Log("Something went wrong!!!!!");
        return chessReturn;
    }

    IEnumerator _testEngine()
    {
        // Plays engine moves straight into the grid every two seconds, with no animation, turn
        // switching or checks, until the engine returns a move whose source and target are both
        // (0,0).
        yield return new WaitForSeconds(2);
        while (true)
        {
            AIMove move = AIEngine.GetAIMove();
            if (move.fromPos == Vector2.zero && move.toPos == Vector2.zero)
            {
                break;
            }
            Debug.Log(move.fromPos.x + ", " + move.fromPos.y + ", " + move.toPos.x + ", " + move.toPos.y);
            Chess chess = ChessMatrix[(int)move.fromPos.y, (int)move.fromPos.x];
            chess.chessModel.x = (byte)move.toPos.x;
            chess.chessModel.y = (byte)move.toPos.y;
            ChessMatrix[(int)move.fromPos.y, (int)move.fromPos.x] = null;
            if (ChessMatrix[(int)move.toPos.y, (int)move.toPos.x] != null)
            {
                ChessMatrix[(int)move.toPos.y, (int)move.toPos.x].gameObject.SetActive(false);
            }
            ChessMatrix[(int)move.toPos.y, (int)move.toPos.x] = chess;
            yield return new WaitForSeconds(2);
        }
    }

    public Vector3 GetBoardPosition(int x, int y)
    {
        // Example: cell (4, 0) gives (-3.36 + 4 * 0.84, -3.78) = (0, -3.78), and cell (8, 9) gives
        // (3.36, 3.78), so the grid is centred on the board's local origin.
        return new Vector3(originPos.x + x * SPACE, originPos.y + y * SPACE);
    }

    void HideAllPoint()
    {
        foreach (MoveablePoint point in currentPointRed)
        {
            point.gameObject.SetActive(false);
        }
        foreach (MoveablePoint point in currentPointBlue)
        {
            point.gameObject.SetActive(false);
        }
        foreach (GameObject point in currentCantRed)
        {
            point.SetActive(false);
        }
        foreach (GameObject point in currentCantBlue)
        {
            point.SetActive(false);
        }
    }

    /// <summary>
    /// Must run before the piece's model coordinates change: the small marker is placed at the
    /// piece's current (source) cell and the big marker at the target, and the other side's markers
    /// are hidden.
    /// </summary>
    void SetMoveSignal(int x, int y)
    {
        if (SelectingChess.chessGroup == ChessGroup.Blue)
        {
            isBlueFirstMoved = true;
            selectBlueSmall.sortingOrder = LAYER_SELECT_SIGNAL;
            selectBlueSmall.gameObject.transform.localPosition = GetBoardPosition(SelectingChess.chessModel.x, SelectingChess.chessModel.y);
            selectBlueSmall.gameObject.SetActive(true);
            selectBlueBig.sortingOrder = LAYER_SELECT_SIGNAL;
            selectBlueBig.gameObject.transform.localPosition = GetBoardPosition(x, y);
            selectBlueBig.gameObject.SetActive(true);
            selectRedSmall.gameObject.SetActive(false);
            selectRedBig.gameObject.SetActive(false);
        }
        else if (SelectingChess.chessGroup == ChessGroup.Red)
        {
            isRedFirstMoved = true;
            selectRedSmall.sortingOrder = LAYER_SELECT_SIGNAL;
            selectRedSmall.gameObject.transform.localPosition = GetBoardPosition(SelectingChess.chessModel.x, SelectingChess.chessModel.y);
            selectRedSmall.gameObject.SetActive(true);
            selectRedBig.sortingOrder = LAYER_SELECT_SIGNAL;
            selectRedBig.gameObject.transform.localPosition = GetBoardPosition(x, y);
            selectRedBig.gameObject.SetActive(true);
            selectBlueSmall.gameObject.SetActive(false);
            selectBlueBig.gameObject.SetActive(false);
        }
    }

    #endregion

    #region event listeners
    public void SelectChess(Chess chess)
    {
        // Selection is refused during review, pause or animation, or when the piece's side is not
        // the one to act; outside TwoPlayer mode only the local player's own pieces can be picked.
        if (isReviewing || isPause || ChessOnline.instance.isChessMoving || ChessOnline.instance.groupToAction != chess.chessGroup)
        {
            return;
        }
        if(ChessOnline.instance.meChessGroup != chess.chessGroup && ChessOnline.instance.chessMode != ChessMode.TwoPlayer)
        {
            return;
        }
        AudioManager.instance.Play(AudioListing.Select);

        selectionFlash.gameObject.SetActive(false);
        selectionFlash.gameObject.transform.position = chess.gameObject.transform.position; ;
        selectionFlash.gameObject.SetActive(true);
        SelectingChess = chess;
        // Candidate targets come from the piece itself; the loop below splits them into legal
        // targets and ones that would leave this side in check.
        List<Vector2> movablePoint = chess.GetMovablePoint();

        HideAllPoint();
        int idx = 0;
        List<MoveablePoint> moveList;
        List<GameObject> cantList;
        MoveablePoint pntPref;
        GameObject cantPref;
        if (chess.chessGroup == ChessGroup.Red)
        {
            moveList = currentPointRed;
            pntPref = redPoint;
            cantList = currentCantRed;
            cantPref = cantMoveRed;
        }
        else
        {
            moveList = currentPointBlue;
            pntPref = bluePoint;
            cantList = currentCantBlue;
            cantPref = cantMoveBlue;
        }

        // Array.Copy copies the rectangular array element by element in row-major order into a new
        // grid of the same shape, so trial moves never touch ChessMatrix.
        Chess[,] virtualMatrix = new Chess[10, 9];
        Array.Copy(ChessMatrix, 0, virtualMatrix, 0, ChessMatrix.Length);

        int idxCannotList = 0;
        foreach (Vector2 point in movablePoint)
        {
            // Tries the move on the copy, then asks whether the opponent would be giving check;
            // either branch puts the captured piece and the mover back before the next candidate.
            virtualMatrix[chess.chessModel.y, chess.chessModel.x] = null;
            Chess tempChess = virtualMatrix[(int)point.y, (int)point.x];
            virtualMatrix[(int)point.y, (int)point.x] = chess;

            if (Algorithm.IsChecking(virtualMatrix, chess.chessGroup == ChessGroup.Blue ? ChessGroup.Red : ChessGroup.Blue))
            {
                virtualMatrix[(int)point.y, (int)point.x] = tempChess;
                virtualMatrix[chess.chessModel.y, chess.chessModel.x] = chess;
                // The cannot-move pool is indexed by idxCannotList, which advances for every
                // candidate, so the slot used matches the candidate's position in the list.
                if (idxCannotList < cantList.Count)
                {
                    cantList[idxCannotList].transform.localPosition = GetBoardPosition((int)point.x, (int)point.y);
                    cantList[idxCannotList].SetActive(true);
                }
                else
                {
                    GameObject gameObj = Instantiate(cantPref);
                    cantList.Add(gameObj);
                    gameObj.transform.parent = transform;
                    gameObj.transform.localPosition = GetBoardPosition((int)point.x, (int)point.y);
                    gameObj.SetActive(true);
                }
                idxCannotList++;
            }
            else
            {
                idxCannotList++;
                virtualMatrix[(int)point.y, (int)point.x] = tempChess;
                virtualMatrix[chess.chessModel.y, chess.chessModel.x] = chess;
                if (idx < moveList.Count)
                {
                    // A reused marker just takes the new cell coordinates; new ones are cloned
                    // from the side's prefab and parented to the board.
                    moveList[idx].x = (int)point.x;
                    moveList[idx].y = (int)point.y;
                    moveList[idx].gameObject.SetActive(true);
                }
                else
                {
                    GameObject gameObj = Instantiate(pntPref.gameObject);
                    gameObj.transform.parent = transform;
                    MoveablePoint mPoint = gameObj.GetComponent<MoveablePoint>();
                    moveList.Add(mPoint);
                    mPoint.x = (int)point.x;
                    mPoint.y = (int)point.y;
                    mPoint.gameObject.SetActive(true);
                }
                idx++;
            }
        }
    }

    public void MoveChess(int x, int y, bool fromRemote = false)
    {
        if (SelectingChess == null) return;
        // In Online mode, the local player's move is only sent to the online manager here; the
        // grid itself changes only when it comes back through OnRemoteMove with fromRemote set.
        if (!isWaitingOnline && ChessOnline.instance.chessMode == ChessMode.Online && ChessOnline.instance.groupToAction == ChessOnline.instance.meChessGroup)
        {
            GameSceneOnlineManager.instance.OnChessMoved(SelectingChess, x, y);
            isWaitingOnline = true;
        }
        selectionFlash.gameObject.SetActive(false);
        if (ChessOnline.instance.chessMode != ChessMode.Online)
        {
            AudioManager.instance.Play(AudioListing.Move);
            // On the local player's turn the engine is told about the move unless both sides are
            // human.
            if (ChessOnline.instance.groupToAction == ChessOnline.instance.meChessGroup)
            {
                if(ChessOnline.instance.chessMode != ChessMode.TwoPlayer)
                    AIEngine.HumanMove(new Vector2(SelectingChess.chessModel.x, SelectingChess.chessModel.y),
                        new Vector2(x, y), ChessOnline.instance.isMeMoveFirst);
            }
            else if (ChessOnline.instance.chessMode != ChessMode.TwoPlayer)
            {
                // On the other side's turn the move is checked against the chariot repetition
                // history; outside Review mode a repeated chariot cell is swapped for a random
                // point from the piece's movable list and the history is cleared.
                if (ChessOnline.instance.chessMode != ChessMode.Review && IsMoveInfinity(SelectingChess, (byte)x, (byte)y))
                {
                    List<Vector2> list = SelectingChess.GetMovablePoint();
                    int rIdx = UnityEngine.Random.Range(0, list.Count);
                    var ar = list.ToArray();
                    x = (int)ar[rIdx].x;
                    y = (int)ar[rIdx].y;
                    chariotLast3Move.Clear();
                }
                // The other side's move is fed to the engine too, keeping its position in step
                // with the board.
                AIEngine.HumanMove(new Vector2(SelectingChess.chessModel.x, SelectingChess.chessModel.y),
                        new Vector2(x, y), ChessOnline.instance.isMeMoveFirst);
            }
            // record move; a replay's moves are already recorded
            if (!isReviewing)
                UIManager.instance.MoveState.Add(GB.ChessMoveToInt(SelectingChess.chessModel.x, SelectingChess.chessModel.y, x, y));

        }
        HideAllPoint();
        // Called before the coordinates are updated below, so the markers span the old and the new
        // cell.
        SetMoveSignal(x, y);

        if (ChessOnline.instance.chessMode != ChessMode.Online || fromRemote)
        {
            // Only the source cell is emptied here; the destination keeps any piece to be captured
            // until OnChessFinishMove replaces it.
            ChessMatrix[SelectingChess.chessModel.y, SelectingChess.chessModel.x] = null;
            SelectingChess.chessModel.x = (byte)x;
            SelectingChess.chessModel.y = (byte)y;
            // isChessMoving stays true until OnChessFinishMove, and SelectChess refuses input
            // while it is set.
            SelectingChess.isMovingSelf = true;
            ChessOnline.instance.isChessMoving = true;
        }
    }

    /// <summary>
    /// For any case, Chariot move both of its own higher ground chariot 
    /// The only one who is doomed will have to break this type of move.
    /// 
    /// For example: If blue chariot move back and forth, Blue player can still
    /// move back and forth regardless of any check . But if check happen who is cursed
    /// will have to move to preserve their own higher ground whether it is red or blue.
    /// </summary>
    /// <param name="chess"></param>
    /// <param name="tx"></param>
    /// <param name="tY"></param>
    /// <returns></returns>
    bool IsMoveInfinity(Chess chess, byte tx, byte tY)
    {
        ChessType type = chess.chessModel.type;
        // Only chariots are tested; every other piece type returns false at once.
        if (type != ChessType.Chariot1 && type != ChessType.Chariot2)
            return false;
        foreach (int lastPos in chariotLast3Move)
        {
            // Cells are encoded as row * 9 + column, the same encoding used when the queue is
            // filled; for example column 4, row 2 gives 22.
            int cPos = tY * 9 + tx;
            if (lastPos == cPos)
            {
                // A repeated cell only counts while the moving chariot's own general is not in
                // check.
                bool isChecked = chess.chessGroup == ChessGroup.Blue ? blueGeneral.isChecked : redGeneral.isChecked;
                return true && !isChecked;
            }
        }
        return false;
    }

    /// <summary>
    /// Called when chess finish move
    /// </summary>
    /// <param name="chess"></param>
    public void OnChessFinishMove(Chess chess)
    {
        ChessOnline.instance.isChessMoving = false;
        // Any piece still in the destination cell is the captured one; it is hidden and then
        // overwritten by SelectingChess.
        if (ChessMatrix[chess.chessModel.y, chess.chessModel.x] != null)
        {
            AudioManager.instance.Play(AudioListing.Hit);
            ChessMatrix[chess.chessModel.y, chess.chessModel.x].gameObject.SetActive(false);
        }
        ChessMatrix[chess.chessModel.y, chess.chessModel.x] = SelectingChess;
        // Asks whether the side that just moved now gives check, and marks the opposite general as
        // checked.
        if (Algorithm.IsChecking(ChessMatrix, ChessOnline.instance.groupToAction))
        {
            if (ChessOnline.instance.groupToAction == ChessGroup.Blue)
            {
                redGeneral.isChecked = true;
            }
            else
            {
                blueGeneral.isChecked = true;
            }
            AudioManager.instance.Play(AudioListing.Check);
            MsgText.instance.Show(LanguageManager.instance.GetStringByKey("check"), 0.2f);
            if(GameData.GetData().vibrate)
            {
                // The phone vibrates only when the checked side is the local player, or in
                // TwoPlayer mode.
                if (ChessOnline.instance.chessMode == ChessMode.TwoPlayer || ChessOnline.instance.meChessGroup != ChessOnline.instance.groupToAction)
                {
                    Handheld.Vibrate();
                }
            }
            // Only moves by the side that is not the local player feed the repetition queue: a
            // chariot move adds its target cell, keeping the three most recent, and any other
            // piece empties the queue.
            if (ChessOnline.instance.groupToAction != ChessOnline.instance.meChessGroup)
            {
                if (SelectingChess.IsChariot())
                {
                    chariotLast3Move.Enqueue(chess.chessModel.y * 9 + chess.chessModel.x);
                    if (chariotLast3Move.Count > 3)
                    {
                        chariotLast3Move.Dequeue();
                    }
                }
                else
                {
                    chariotLast3Move.Clear();
                }
            }
            Debug.Log("Checkkkkkkkkk");
        }
        else
        {
            // No check after this move, so both generals' flags are cleared.
            redGeneral.isChecked = false;
            blueGeneral.isChecked = false;
            if (ChessOnline.instance.groupToAction != ChessOnline.instance.meChessGroup)
            {
                if (SelectingChess.IsChariot())
                {
                    chariotLast3Move.Enqueue(chess.chessModel.y * 9 + chess.chessModel.x);
                    if (chariotLast3Move.Count > 3)
                    {
                        chariotLast3Move.Dequeue();
                    }
                }
                else
                {
                    chariotLast3Move.Clear();
                }
            }
        }
        // switch ai turn
        if (ChessOnline.instance.groupToAction == ChessGroup.Blue)
            ChessOnline.instance.groupToAction = ChessGroup.Red;
        else
            ChessOnline.instance.groupToAction = ChessGroup.Blue;
        UIManager.instance.UpdateFlashAvatar();
        // Checkmate is tested for the side that now has to move; if it has no escape the game ends
        // instead of passing the turn.
        if (Algorithm.IsCheckMatch(ChessMatrix, ChessOnline.instance.groupToAction))
        {
            OnCheckMated(ChessOnline.instance.groupToAction);
        }
        else
        {
            SwitchMoving();
        }
    }

    void SwitchMoving()
    {
        if (ChessOnline.instance.groupToAction != ChessOnline.instance.meChessGroup)
        {
            UIManager.instance.CountOppTime();
            // The AI is started only in SinglePlayer and Posture modes and never during review;
            // TwoPlayer and Online wait for input.
            if (ChessOnline.instance.chessMode == ChessMode.SinglePlayer || ChessOnline.instance.chessMode == ChessMode.Posture)
            {
                if(!isReviewing)
                     AIGo();
            }
        }
        else
        {
            UIManager.instance.CountMeTime();
        }
    }

    /// <summary>
    /// Called when checkmate
    /// </summary>
    /// <param name="lostGroup"></param>
    public void OnCheckMated(ChessGroup lostGroup)
    {
        // Pausing blocks further selection and undo.
        isPause = true;

        bool isYouWin = false;
        if (lostGroup == ChessOnline.instance.meChessGroup)
        {
            AudioManager.instance.Play(AudioListing.Lost);
            if (!isReviewing)
                UIManager.instance.StartLostEffect();
        }
        else
        {
            AudioManager.instance.Play(AudioListing.Win);
            isYouWin = true;
            if (!isReviewing)
                UIManager.instance.StartWinEffect();
        }
        if(ChessOnline.instance.chessMode == ChessMode.SinglePlayer && !this.isReviewing)
        {
            // Only finished single-player games outside review are saved, with the move list,
            // result, AI level and 0 when the local player moved first or 1 when the AI did.
            SqliteManager.instance.SaveGameToDatabase(UIManager.instance.MoveState, isYouWin, ChessOnline.instance.AILevel, ChessOnline.instance.isMeMoveFirst ? 0 : 1);
        }
    }

    /// <summary>
    /// Call this to change skin owner in game
    /// </summary>
    /// <param name="skinId"></param>
    public void OnChessSkinChange(int skinId)
    {
        // Skin 1 passes the stored hanziCount when it is zero or more; every other skin id passes
        // 7.
        if (skinId == 1)
        {
            int count = GameData.GetData().hanziCount;
            if (count >= 0)
            {
                ChessOnline.instance.RandomHanziPiece(count);
            }
        }
        else
        {
            ChessOnline.instance.RandomHanziPiece(7);
        }
    }

    /// <summary>
    /// Called when start a new match
    /// </summary>
    public void OnNewNextGame()
    {
        AudioManager.instance.Play(AudioListing.Battle_Start);
        HideAllPoint();
        selectionFlash.gameObject.SetActive(false);
        SelectingChess = null;
        selectRedSmall.gameObject.SetActive(false);
        selectRedBig.gameObject.SetActive(false);
        selectBlueBig.gameObject.SetActive(false);
        selectBlueSmall.gameObject.SetActive(false);

        UIManager.instance.MoveState.Clear();

        // AI Engine
        AIEngine.FreeEngine();

        // Start next game
        isReviewing = false;
        // whoMoveFirst 0 alternates the opener each game: if the local player opened last time,
        // Blue now acts and isMeMoveFirst turns false, and the reverse. 1 makes Blue open and 2
        // makes Red open; any other value keeps the previous setting.
        int whoStart = GameData.GetData().whoMoveFirst;
        if (whoStart == 0)
        {
            if (ChessOnline.instance.isMeMoveFirst)
            {
                ChessOnline.instance.groupToAction = ChessGroup.Blue;
            }
            else
            {
                ChessOnline.instance.groupToAction = ChessGroup.Red;
            }
            ChessOnline.instance.isMeMoveFirst = !ChessOnline.instance.isMeMoveFirst;
        }
        else if (whoStart == 1)
        {
            ChessOnline.instance.groupToAction = ChessGroup.Blue;
            ChessOnline.instance.isMeMoveFirst = false;
        }
        else if (whoStart == 2)
        {
            ChessOnline.instance.groupToAction = ChessGroup.Red;
            ChessOnline.instance.isMeMoveFirst = true;
        }

        UIManager.instance.UpdateFlashAvatar();

        // The local player's clock runs when Red opens, matching the branches above, where Red
        // acting first goes with isMeMoveFirst being true.
        if (ChessOnline.instance.groupToAction == ChessGroup.Red)
        {
            UIManager.instance.CountMeTime();
        }
        else
        {
            UIManager.instance.CountOppTime();
        }
        // Reset all data
        Reset();
        isPause = false;

        // When the AI opens, it moves after a one-second delay.
        if (!ChessOnline.instance.isMeMoveFirst && ChessOnline.instance.chessMode != ChessMode.TwoPlayer)
        {
            StartCoroutine(_WaitToNextAI());
        }
        UIManager.instance.UpdateFlashAvatar();
    }

    IEnumerator _WaitToNextAI()
    {
        yield return new WaitForSeconds(1f);
        AIGo();
    }

    public void AIGo()
    {

        // Levels below 5 run the search in a coroutine on the main thread after a short delay;
        // higher levels search on a background thread with the HUD disabled, and FixedUpdate
        // applies the result.
        if (ChessOnline.instance.AILevel < 5)
        {
            StartCoroutine(_WaitToAIMove());
        }
        else
        {
            UIManager.instance.DisableHUD();
            thread = new Thread(AIThread);
            thread.Start();
        }
    }

    public static void AIThread()
    {
        // Runs on the worker thread and only writes the packed move to the static field; the move
        // is applied in FixedUpdate, because Unity objects must be handled on the main thread.
        Guid task = Session;
        int move = AIEngine.GetAIMoveInt();
        staticAIMove = move;
    }

    IEnumerator _WaitToAIMove()
    {
        yield return new WaitForSeconds(0.8f);
        AIMove aiMove = AIEngine.GetAIMove();

        int fromY = (int)aiMove.fromPos.y;
        int toY = (int)aiMove.toPos.y;
        // The engine's rows are mirrored when the local player moves first: row y becomes 9 - y,
        // so engine row 0 is board row 9 and row 2 is row 7. Columns are not changed.
        if (ChessOnline.instance.isMeMoveFirst)
        {
            fromY = 9 - fromY;
            toY = 9 - toY;
        }
        SelectingChess = ChessMatrix[fromY, (int)aiMove.fromPos.x];
        MoveChess((int)aiMove.toPos.x, toY);
    }

    private void FixedUpdate()
    {
        // Polls for a move from the worker thread, applies the same row mirroring as
        // _WaitToAIMove, moves the piece, clears the slot so it is used once, and turns the HUD
        // back on.
        if (staticAIMove != 0)
        {
            int fromX, fromY, toX, toY;
            GB.IntToChessPoint(staticAIMove, out fromX, out fromY, out toX, out toY);
            if (ChessOnline.instance.isMeMoveFirst)
            {
                fromY = 9 - fromY;
                toY = 9 - toY;
            }
            SelectingChess = ChessMatrix[fromY, fromX];
            MoveChess(toX, toY, false);
            staticAIMove = 0;
            UIManager.instance.EnableHUD();
        }
    }

    /// <summary>
    /// Undo a move
    /// </summary>
    public void Undo()
    {
        if (isPause) return;
        // Undo is allowed on the local player's turn or in TwoPlayer mode. Against the AI it needs
        // more than one recorded move if the player opened, or more than two if the AI did, so the
        // AI's opening move is never undone.
        if (ChessOnline.instance.groupToAction == ChessOnline.instance.meChessGroup || ChessOnline.instance.chessMode == ChessMode.TwoPlayer)
        {
            if (UIManager.instance.MoveState.Count > (ChessOnline.instance.isMeMoveFirst ? 1 : 2) || 
                    (ChessOnline.instance.chessMode == ChessMode.TwoPlayer && UIManager.instance.MoveState.Count > 0))
            {
                chariotLast3Move.Clear();
                HideAllPoint();
                selectionFlash.gameObject.SetActive(false);
                SelectingChess = null;
                selectRedSmall.gameObject.SetActive(false);
                selectRedBig.gameObject.SetActive(false);
                selectBlueBig.gameObject.SetActive(false);
                selectBlueSmall.gameObject.SetActive(false);

                List<int> undoState = UIManager.instance.MoveState;
                // Against the AI the last two moves (the AI's reply and the player's move) are
                // removed. Example: AI opened and the list holds 3 moves, so 1 is left. In
                // TwoPlayer only one move is removed and the turn goes back to the other side.
                undoState.RemoveAt(undoState.Count - 1);
                if (ChessOnline.instance.chessMode != ChessMode.TwoPlayer)
                {
                    undoState.RemoveAt(undoState.Count - 1);
                }
                else {
                    if (ChessOnline.instance.groupToAction == ChessGroup.Blue)
                    {
                        ChessOnline.instance.groupToAction = ChessGroup.Red;
                    }
                    else
                    {
                        ChessOnline.instance.groupToAction = ChessGroup.Blue;
                    }
                    SwitchMoving();
                    UIManager.instance.UpdateFlashAvatar();
                }
                // The board and engine are rebuilt from the starting position (or the posture
                // level) and the remaining moves are replayed directly, without animation, sound
                // or check detection.
                AIEngine.FreeEngine();
                Reset();
                if(ChessOnline.instance.chessMode == ChessMode.Posture)
                {
                    StartPosture();
                }
                for (int i = 0; i < undoState.Count; i++)
                {
                    int oldPos = undoState[i];
                    int fromX, fromY, toX, toY;
                    GB.IntToChessPoint(oldPos, out fromX, out fromY, out toX, out toY);
                    AIEngine.HumanMove(new Vector2(fromX, fromY), new Vector2(toX, toY), ChessOnline.instance.isMeMoveFirst);
                    Chess chess = ChessMatrix[fromY, fromX];
                    chess.chessModel.x = (byte)toX;
                    chess.chessModel.y = (byte)toY;
                    ChessMatrix[fromY, fromX] = null;
                    Chess chessRemove = ChessMatrix[toY, toX];
                    if (chessRemove != null)
                    {
                        chessRemove.gameObject.SetActive(false);
                    }
                    ChessMatrix[toY, toX] = chess;
                }
            }
        }
    }

    void Reset()
    {
        // Builds a fresh grid from ChessOnline's piece models: each piece goes to its model's
        // cell, is reactivated, and a general's check flag is cleared.
        ChessMatrix = new Chess[10, 9];
        ChessOnline.instance.Reset();
        foreach (ChessModel model in ChessOnline.instance.chessRed)
        {
            ChessMatrix[model.y, model.x] = model.monoObject;
            model.monoObject.gameObject.SetActive(true);
            if (model.monoObject.chessType == ChessType.General)
            {
                ((GeneralChess)model.monoObject).isChecked = false;
            }
        }

        foreach (ChessModel model in ChessOnline.instance.chessBlue)
        {
            ChessMatrix[model.y, model.x] = model.monoObject;
            model.monoObject.gameObject.SetActive(true);
            if (model.monoObject.chessType == ChessType.General)
            {
                ((GeneralChess)model.monoObject).isChecked = false;
            }

            // In TwoPlayer mode Blue pieces are turned 180 degrees so they face the player across
            // the device, except on the macOS player.
            if (ChessOnline.instance.chessMode == ChessMode.TwoPlayer && Application.platform != RuntimePlatform.OSXPlayer)
            {
                model.monoObject.gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
            }
            else
            {
                model.monoObject.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        if (ChessOnline.instance.meChessGroup == ChessGroup.Red)
        {
            // The selection highlight takes the local player's colour: a red tint for Red, a pale
            // blue tint otherwise.
            selectionFlash.color = new Color(1, 0.42745098f, 0.42745098f, 0.78431374f);
        }
        else
        {
            selectionFlash.color = new Color(0.64705884f, 0.9098039f, 0.93333334f, 0.78431374f);
        }

        // The engine is set up again from scratch with the current AI level, ready for replayed or
        // new moves.
        AIEngine.SetEngine(1);
        AIEngine.SetDifficultyLevel(ChessOnline.instance.AILevel);
        AIEngine.InitGame();
    }

    public void RestoreState()
    {
        List<int> undoState = UIManager.instance.MoveState;
        // Replays every recorded move into both the engine and the grid, the same way Undo does,
        // then only tests whether Blue is giving check, to set the red general's flag.
        for (int i = 0; i < undoState.Count; i++)
        {
            int oldPos = undoState[i];
            int fromX, fromY, toX, toY;
            GB.IntToChessPoint(oldPos, out fromX, out fromY, out toX, out toY);
            AIEngine.HumanMove(new Vector2(fromX, fromY), new Vector2(toX, toY), ChessOnline.instance.isMeMoveFirst);
            Chess chess = ChessMatrix[fromY, fromX];
            chess.chessModel.x = (byte)toX;
            chess.chessModel.y = (byte)toY;
            ChessMatrix[fromY, fromX] = null;
            Chess chessRemove = ChessMatrix[toY, toX];
            if (chessRemove != null)
            {
                chessRemove.gameObject.SetActive(false);
            }
            ChessMatrix[toY, toX] = chess;
        }
        if (Algorithm.IsChecking(ChessMatrix, ChessGroup.Blue))
        {
            redGeneral.isChecked = true;
        }
    }

    private void OnDestroy()
    {
        // These are static and the ChessOnline singleton lives on, so they are cleared here or the
        // next board would inherit a pending AI move and stale pieces. A running search ends first,
        // so its move is cleared too and the engine is not freed under it.
        if (thread != null)
            thread.Join();
        staticAIMove = 0;
        AIEngine.FreeEngine();
        ChessOnline.instance.chessBlue.Clear();
        ChessOnline.instance.chessRed.Clear();
        GC.Collect();
        // Red is put back as the side to act, since ChessOnline.instance outlives this board.
        ChessOnline.instance.groupToAction = ChessGroup.Red;
        instance = null;
    }

    /// <summary>
    /// Target cells (row * 9 + column) of the non-local side's latest consecutive chariot moves, at
    /// most three; any other piece move, an Undo or a forced random move empties it.
    /// </summary>
    Queue<int> chariotLast3Move = new Queue<int>();

    public void ReviewMatch()
    {
        if (isReviewing) return;
        // The replay starts with Red to act when the local player moved first and Blue otherwise,
        // before Reset puts the pieces back at their starting cells.
        ChessOnline.instance.groupToAction = ChessOnline.instance.isMeMoveFirst ? ChessGroup.Red : ChessGroup.Blue;

        HideAllPoint();
        selectionFlash.gameObject.SetActive(false);
        SelectingChess = null;
        selectRedSmall.gameObject.SetActive(false);
        selectRedBig.gameObject.SetActive(false);
        selectBlueBig.gameObject.SetActive(false);
        selectBlueSmall.gameObject.SetActive(false);

        Reset();
        StartCoroutine(_RunReviewSequence());
    }

    IEnumerator _RunReviewSequence()
    {
        isReviewing = true;
        yield return new WaitForSeconds(1f);
        // A copy of the move list is taken, so the list can change without affecting the replay.
        int[] ar = UIManager.instance.MoveState.ToArray();
        int undoStateCount = ar.Length;
        for (int i = 0; i < ar.Length; i++)
        {
            // Each step first waits while review is paused, then plays the move with full
            // animation and waits for OnChessFinishMove to clear isChessMoving before the
            // one-second gap.
            yield return new WaitUntil(() => {
                return !IsPauseReviewing;
            });
            int fromX, fromY, toX, toY;
            GB.IntToChessPoint(ar[i], out fromX, out fromY, out toX, out toY);
            Chess chess = ChessMatrix[fromY, fromX];
            SelectingChess = chess;
            MoveChess(toX, toY);
            yield return new WaitUntil(() => {
                return !ChessOnline.instance.isChessMoving;
            });
            
            yield return new WaitForSeconds(1f);
            // Clearing isReviewing elsewhere (OnNewNextGame does) ends the replay after the
            // current move.
            if (!isReviewing) break;
        }
        UIManager.instance.matchReviewBar.reviewText.text = "Review";
        yield return new WaitForSeconds(2f);
        isReviewing = false;
    }

    public void StartGameInReviewMode()
    {
        // The replay starts paused, so _RunReviewSequence waits before the first move until
        // IsPauseReviewing is cleared.
        IsPauseReviewing = true;
        ReviewMatch();

    }
    #endregion
}
