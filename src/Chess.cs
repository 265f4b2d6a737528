/*
 * Base component of every piece. In Awake it registers its ChessModel, filled from the inspector
 * group and type, in ChessOnline's red or blue list. Each physics tick it eases its transform
 * toward BoardManager's position for the model's x and y, and it reports to
 * BoardManager.OnChessFinishMove once a move it is flagged for has settled. Clicks go to
 * BoardManager.SelectChess. Subclasses supply the per-piece move rules through
 * GetMovablePoint(Chess[,]); the parameterless overload applies them to BoardManager.ChessMatrix.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Chess : MonoBehaviour
{
    public ChessGroup chessGroup;
    public ChessType chessType;

    public Sprite[] chessSprite = new Sprite[2];

    [HideInInspector]
    public SpriteRenderer chessImg;

    Vector3 currentPosition;

    private bool isFirstState = true;

    [HideInInspector]
    public bool isMovingSelf;

    [HideInInspector]
    public ChessModel chessModel = new ChessModel();

    protected int currentX = -1;
    protected int currentY = -1;

    public bool OriginInBottom { get; set; }

    protected void Awake()
    {
        // The model is filled before it is added to the group list, so the list never holds a
        // model without its group, type and owning component.
        chessModel.chessGroup = chessGroup;
        chessModel.type = chessType;
        chessModel.monoObject = this;
        chessImg = GetComponent<SpriteRenderer>();
        chessImg.sortingOrder = ChessOrder.Normal;
        if (chessGroup == ChessGroup.Red)
        { ChessOnline.instance.chessRed.Add(chessModel); }
        else
        { ChessOnline.instance.chessBlue.Add(chessModel); }
    }
    protected void OnEnable()
    {
        // Re-enabling makes the next FixedUpdate snap to the board square instead of sliding from
        // a stale position.
        isFirstState = true;
    }
    protected void FixedUpdate()
    {
        Vector3 targetPosition = BoardManager.instance.GetBoardPosition(chessModel.x, chessModel.y);
        if (isFirstState)
        {
            transform.localPosition = targetPosition;
            isFirstState = false;
            currentPosition = targetPosition;
        }
        else
        {
            // Each tick covers a fixed fraction of the remaining distance; with a step of 0.02 s
            // that is 16 %, so the piece slows as it nears the square and never lands exactly on
            // it.
            Vector3 vec3 = Vector3.Lerp(transform.localPosition, targetPosition, Time.deltaTime * 8);
            transform.localPosition = vec3;
            currentPosition = vec3;
        }
        if (isMovingSelf)
        {
            // While more than 0.02 units from the target, sorting order 10 draws the moving piece
            // above the others.
            if (Vector3.Distance(targetPosition, currentPosition) > 0.02f)
            {
                chessImg.sortingOrder = 10;
            }
            else
            {
                // The finish is reported only while ChessOnline.isChessMoving is true; otherwise
                // isMovingSelf stays set and the check repeats on the next tick.
                if (ChessOnline.instance.isChessMoving)
                {
                    chessImg.sortingOrder = ChessOrder.Normal;
                    isMovingSelf = false;
                    BoardManager.instance.OnChessFinishMove(this);
                }
            }
        }
    }
    public void OnMouseUp()
    {
        BoardManager.instance.SelectChess(this);
    }

    /// <summary>
    /// Returns null here, so callers get null for any subclass that does not override this.
    /// </summary>
    public virtual List<Vector2> GetMovablePoint(Chess[,] tempMatrix) { return null; }
    public virtual List<Vector2> GetMovablePoint()
    {
        return GetMovablePoint(BoardManager.instance.ChessMatrix);
    }

    /// <summary>
    /// The function determines whether the point can be occupied by the current chess
    /// </summary>
    public virtual bool IsMoveable(int x, int y)
    {
        return true;
    }

    public void SetSelectedColor()
    {
        chessImg.color = new Color(201 / 255f, 230 / 255f, 1, 1);
    }

    public void SetUnSelectedColor()
    {
        chessImg.color = Color.white;
    }

    /// <summary>
    /// skinId indexes chessSprite, which is created with two slots, so only 0 or 1 is in range.
    /// </summary>
    public void OnChessSkinChange(int skinId)
    {
        chessImg.sprite = chessSprite[skinId];
    }

    public class ChessOrder
    {
        public const int Normal = 1;
        public const int IsSelecting = 2;
    }
    /// <summary>
    /// 是否为将
    /// </summary>
    public bool IsKing()
    {
        return (chessType == ChessType.General);
    }
    /// <summary>
    /// 是否为士
    /// </summary>
    public bool IsAdvisor()
    {
        return (chessType == ChessType.Advisor1 || chessType == ChessType.Advisor2);
    }
    /// <summary>
    /// 是否为相
    /// </summary>
    public bool IsElephant()
    {
        return (chessType == ChessType.Elephant1 || chessType == ChessType.Elephant2);
    }
    /// <summary>
    /// 是否为马
    /// </summary>
    public bool IsHorse()
    {
        return (chessType == ChessType.Horse1 || chessType == ChessType.Horse2);
    }
    /// <summary>
    /// 是否为车
    /// </summary>
    public bool IsChariot()
    {
        return (chessType == ChessType.Chariot1 || chessType == ChessType.Chariot2);
    }
    /// <summary>
    /// 是否为炮
    /// </summary>
    public bool IsCannon()
    {
        return (chessType == ChessType.Cannon1 || chessType == ChessType.Cannon2);
    }
    /// <summary>
    /// 是否为兵或卒
    /// </summary>
    public bool IsSolder()
    {
        // All five soldier types count, whichever group owns the piece.
        return (chessType == ChessType.Soldier1 || chessType == ChessType.Soldier2
            || chessType == ChessType.Soldier3 || chessType == ChessType.Soldier4 || chessType == ChessType.Soldier5);
    }
}
