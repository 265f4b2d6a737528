// The start: does Unity's part for the game's scripts. It creates the objects that live across
// scenes, registers the two scenes (Scenes.cs), loads the menu, then takes typed commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZaldeTro;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        // Boot registers the scene builders and loads the menu, so it must finish before the loop
        // or the first command would find no buttons.
        Boot();
        string line;
        // The loop stops on a quit request, at the end of input (ReadLine gives null), or on a
        // quit command, where Execute returns false; realTime makes wait sleep between frames.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && Execute(line, true))
        {
        }
        Engine.Quit();
    }

    /// <summary>
    /// Settings: GAME_DATA_DIR, GAME_SERVER_URL, GAME_PLATFORM (see README).
    /// </summary>
    public static void Boot()
    {
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "data";
        // Each setting falls back to its default when the variable is unset; an unknown
        // GAME_PLATFORM name makes Enum.Parse throw, so Boot stops before any object exists.
        Application.platform = Enum.Parse<RuntimePlatform>(Environment.GetEnvironmentVariable("GAME_PLATFORM") ?? "Android");
        string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "ws://localhost:8787/";

        // Keep marks each holder DontDestroyOnLoad, so these services outlive the menu and game
        // scenes as they replace each other.
        Websocket websocket = Keep("websocket").AddComponent<Websocket>();
        // Both the release URL and the development URL get the same value, so whichever one
        // Websocket picks reaches the same server.
        websocket.serverUrl = websocket.serverUrlDev = url;

        GameObject audio = Keep("audio");
        // There is one child AudioSource per AudioListing name, in the value order Enum.GetNames
        // returns, so _au[i] belongs to the i-th listed sound.
        audio.AddComponent<AudioManager>()._au = Enum.GetNames(typeof(AudioListing))
            .Select(n => Scenes.Child(n, audio.transform).AddComponent<AudioSource>()).ToArray();
        GameObject music = Keep("Music");
        music.AddComponent<MusicManager>().music = music.AddComponent<AudioSource>();
        Keep("ads").AddComponent<AdManager>().admob = new AdmobModel();
        GameObject analytics = Keep("analytics");
        analytics.AddComponent<AnalyticsManager>().googleAnalytics = analytics.AddComponent<GoogleAnalyticsV4>();

        // The builders must be registered before LoadScene, which looks the name up; Scenes.Menu
        // then builds the objects.
        SceneManager.builders["menu"] = Scenes.Menu;
        SceneManager.builders["game"] = Scenes.Game;
        SceneManager.LoadScene("menu");
        Engine.RunFrame();
        Engine.RunFrame();
    }

    static GameObject Keep(string name)
    {
        var go = new GameObject(name);
        Object.DontDestroyOnLoad(go);
        return go;
    }

    /// <summary>
    /// Runs one command, then one frame (wait runs its frames, in real time when realTime is set).
    /// False after quit.
    /// </summary>
    public static bool Execute(string line, bool realTime = false)
    {
        // Splitting drops empty entries, so extra spaces never shift the arguments, and a blank
        // line returns before running any frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        string arg = words.Length > 1 ? words[1] : "";
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "wait":
                    // Seconds become frames at 50 per second: "wait 1.5" gives 75 frames, and 0 or
                    // a negative value gives none; with realTime each frame sleeps 20 ms to match
                    // that rate. A missing argument makes double.Parse throw FormatException.
                    for (int i = (int)Math.Round(double.Parse(arg) * 50); i > 0 && !Application.quitRequested; i--)
                    {
                        Engine.RunFrame();
                        if (realTime)
                            Thread.Sleep(20);
                    }
                    // This returns before the trailing frame below, so wait runs exactly its
                    // computed count.
                    return true;
                case "click":
                    // Only an interactable button with that object name counts, so a disabled
                    // button is reported as missing.
                    Button button = Find<Button>(arg).FirstOrDefault(b => b.interactable);
                    if (button == null)
                        Console.WriteLine("no button " + arg);
                    else
                        button.onClick.Invoke();
                    break;
                case "toggle":
                case "untoggle":
                    Toggle toggle = Find<Toggle>(arg).FirstOrDefault();
                    if (toggle == null)
                        Console.WriteLine("no toggle " + arg);
                    else
                        toggle.isOn = words[0] == "toggle";
                    break;
                case "choose":
                    Dropdown dropdown = Find<Dropdown>(arg).FirstOrDefault();
                    // A missing index word is reported as a missing dropdown; a non-numeric one
                    // throws FormatException, which is caught below.
                    if (dropdown == null || words.Length < 3)
                        Console.WriteLine("no dropdown " + arg);
                    else
                        dropdown.value = int.Parse(words[2]);
                    break;
                case "tap":
                    // The column comes first, then the row; a missing row word throws
                    // IndexOutOfRangeException, which is caught below.
                    Tap(int.Parse(arg), int.Parse(words[2]));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("no command " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("no command " + line);
        }
        // Every command except quit and wait ends with one frame, so its effects settle before the
        // next line is read.
        Engine.RunFrame();
        return true;
    }

    static IEnumerable<T> Find<T>(string name) where T : Component
    {
        return Object.FindObjectsOfType<T>().Where(c => c.name == name);
    }

    static void Tap(int x, int y)
    {
        // Both lookups run, but a move target wins, so tapping a marked square that holds an enemy
        // piece moves there instead of selecting that piece.
        MoveablePoint point = Object.FindObjectsOfType<MoveablePoint>().FirstOrDefault(p => p.x == x && p.y == y);
        Chess chess = Object.FindObjectsOfType<Chess>().FirstOrDefault(c => c.chessModel.x == x && c.chessModel.y == y);
        if (point != null)
            point.OnMouseUpAsButton();
        else if (chess != null)
            chess.OnMouseUp();
        else
            Console.WriteLine("no piece at " + x + " " + y);
    }

    /// <summary>
    /// The scene, the board (rows 9 down to 0; in each cell the sprite of the highest active
    /// renderer at that point), then the active texts, buttons, toggles and dropdowns.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        BoardManager board = BoardManager.instance;
        if (board != null && board.gameObject.activeInHierarchy)
        {
            var cells = new SpriteRenderer[BoardManager.MAX_ROW, BoardManager.MAX_COL];
            foreach (SpriteRenderer r in board.GetComponentsInChildren<SpriteRenderer>())
            {
                Vector3 p = r.transform.position - board.transform.position;
                // The cell is the offset from the board, minus originPos, divided by SPACE and
                // rounded: a renderer at originPos plus 2 SPACE right and 3 SPACE up lands in
                // column 2, row 3.
                int x = (int)Math.Round((p.x - board.originPos.x) / BoardManager.SPACE);
                int y = (int)Math.Round((p.y - board.originPos.y) / BoardManager.SPACE);
                // Renderers without a sprite and those off the grid are skipped; when sortingOrder
                // ties, the renderer found first keeps the cell.
                if (r.sprite != null && x >= 0 && x < BoardManager.MAX_COL && y >= 0 && y < BoardManager.MAX_ROW
                    && (cells[y, x] == null || r.sortingOrder > cells[y, x].sortingOrder))
                    cells[y, x] = r;
            }
            for (int y = BoardManager.MAX_ROW - 1; y >= 0; y--)
                Console.WriteLine(y + " " + string.Join(" ", Enumerable.Range(0, BoardManager.MAX_COL).Select(x => cells[y, x]?.sprite.name ?? ".")));
        }
        // The else-if chain prints each component at most once; buttons that aren't interactable
        // and texts that are null or empty are left out.
        foreach (Component c in Object.FindObjectsOfType<Component>())
        {
            if (c is Text text && !string.IsNullOrEmpty(text.text))
                Console.WriteLine("text " + c.name + ": " + text.text);
            else if (c is Button button && button.interactable)
                Console.WriteLine("button " + c.name);
            else if (c is Toggle toggle)
                Console.WriteLine("toggle " + c.name + (toggle.isOn ? " on" : " off"));
            else if (c is Dropdown dropdown)
                Console.WriteLine("dropdown " + c.name + ": " + dropdown.value);
        }
    }
}
