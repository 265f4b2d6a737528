/*
 * Bridges the game to a native engine library through P/Invoke. InitGame hands it the bundled
 * opening book, SetDifficultyLevel maps the game's levels to engine time and level settings,
 * HumanMove reports the player's moves, and GetAIMove asks for a reply. Byte buffers are copied
 * into unmanaged memory for a single native call and released right after it. Every member is
 * static, so all callers share the one loaded library, and FreeEngine is the call that releases
 * it.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

public class AIEngine : MonoBehaviour
{
    #region DLL Import Declarations
    [DllImport("AIEngine")]
    private static extern int setEngine(int engineType);
    [DllImport("AIEngine")]
    private static extern int setDifficultyLevel(int AILevel);

    [DllImport("AIEngine")]
    private static extern void setMaxTime(int maxTime);
    
    [DllImport("AIEngine")]
    private static extern int initGame(IntPtr arr, int length);

    [DllImport("AIEngine")]
    private static extern int initPosture(IntPtr arr, int length);

    [DllImport("AIEngine")]
    private static extern int generateMove();

    [DllImport("AIEngine")]
    private static extern int onHumanMove(int row1, int col1, int row2, int col2);

    [DllImport("AIEngine")]
    private static extern void freeEngine();


    #endregion

    /// <summary>
    /// Book bytes are loaded from Resources once and reused by later InitGame calls.
    /// </summary>
    private static byte[] bookData;

    public static void SetEngine(int engine)
    {
        AIEngine.setEngine(engine);
    }

    public static void InitGame()
    {
        if (bookData == null)
        {
            bookData = Resources.Load<TextAsset>("book").bytes;
        }

        // The managed bytes are copied into a native block because initGame takes a raw pointer.
        // The block is freed as soon as the call returns, so the native side must be done with it
        // by then.
        IntPtr ptrToBook = Marshal.AllocHGlobal(bookData.Length);
        Marshal.Copy(bookData, 0, ptrToBook, bookData.Length);
        Debug.Log("Book size: " + bookData.Length);

        AIEngine.initGame(ptrToBook, bookData.Length); //Load book
        //Free memory
        Marshal.FreeHGlobal(ptrToBook);
    }

    public static void SetDifficultyLevel(int AILevel)
    {
        // Levels 9 to 11 get longer max times. Level 9 uses max time 3 at engine level 9, level 10
        // uses 6 at engine level 9, and level 11 uses 10 at engine level 10. Every other level
        // runs with max time 1 and is passed through unchanged.
        if (AILevel == 9)
        {
            setMaxTime(3);
            setDifficultyLevel(AILevel);
        }
        else if (AILevel == 10)
        {
            setMaxTime(6);
            setDifficultyLevel(9);
        }
        else if (AILevel == 11)
        {
            setMaxTime(10);
            setDifficultyLevel(10);
        }
        else
        {
            AIEngine.setMaxTime(1);
            AIEngine.setDifficultyLevel(AILevel);

        }

    }

    public static void HumanMove(Vector2 fromPos, Vector2 toPos, bool humanMoveFirst = false)
    {
        int row1 = (int)fromPos.y;
        int row2 = (int)toPos.y;
        // When the human moved first, rows are mirrored for the engine, so row 0 becomes 9 and row
        // 2 becomes 7. Columns are passed as they are.
        if (humanMoveFirst)
        {
            row1 = 9 - row1;
            row2 = 9 - row2;
        }
        AIEngine.onHumanMove(row1, (int)fromPos.x, row2, (int)toPos.x);
    }

    public static AIMove GetAIMove()
    {
        int move = generateMove();
        int fromX, fromY, toX, toY;
        // The engine's int is turned into four coordinates. A fromX of 110 is returned as a move
        // with both positions at Vector2.zero.
        GB.IntToChessPoint(move, out fromX, out fromY, out toX, out toY);
        AIMove aiMove;
        if (fromX == 110)
        {
            aiMove.fromPos = Vector2.zero;
            aiMove.toPos = Vector2.zero;
        }
        else
        {
            aiMove.fromPos = new Vector2(fromX, fromY);
            aiMove.toPos = new Vector2(toX, toY);
        }
      
        return aiMove;

    }

    /// <summary>
    /// Returns the engine's int without turning it into positions.
    /// </summary>
    public static int GetAIMoveInt()
    {
        int move = generateMove();       
        return move;

    }

    public static void InitPosture(byte[] data)
    {
        // Follows the same copy, call and free pattern as InitGame, using the caller's bytes
        // instead of the book.
        IntPtr ptrToData = Marshal.AllocHGlobal(data.Length);
        Marshal.Copy(data, 0, ptrToData, data.Length);

        AIEngine.initPosture(ptrToData, data.Length); //posture
        //Free memory
        Marshal.FreeHGlobal(ptrToData);


    }


    public static void FreeEngine()
    {
        freeEngine();

    }

}
