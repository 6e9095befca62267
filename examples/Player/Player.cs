// The host's part: the boot scene's named objects, the objects of the scenes the game loads, the frame loop
// at a fixed step, and typed commands to play (Usage below).
using System;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class PlayerHost
{
    public const float FrameTime = 1f / 30f;

    // Each command with its arguments; those in brackets may be left out
    private static readonly string[] Usage = { "frames N", "ui", "click PATH", "press PATH", "release", "type PATH [TEXT]", "map [X Y]", "drag DX DY", "open PANEL [ID]", "quit" };

    private const string BootScene = @"
Main
  UIRoot: CanvasScaler
  UICamera: Camera
  HUDRoot
    Elements
    HUDCamera: Camera
EventSystem: EventSystem";

    private const string GameScene = @"
MapRoot: MapEntry(enabled=false)
  GroundTransform
  ActorTransform
  BuildTransform
  EffectTransform
  AStarTransform
  MathTransform
  BattleTransform: Transform(localPosition=0 -10 0)
    BattleCamera: Camera
  GameTilemap
    Tilemap: Tilemap(cellSize=1 0.58 1), Transform(localPosition=0 -0.29 0)
  GameCamera: Camera";

    // Builds the boot scene and registers the scenes of the stages; the first frame starts MainEntry
    public static GameObject Boot(string persistentDataPath)
    {
        Application.persistentDataPath = persistentDataPath;
        SceneManager.RegisterScene("Login", () => { });
        SceneManager.RegisterScene("Game", () => SceneManager.BuildRoots(GameScene)[0].transform.Find("GameCamera").tag = "MainCamera");
        GameObject main = SceneManager.BuildRoots(BootScene)[0];
        UnityEngine.Object.DontDestroyOnLoad(main);
        UnityEngine.Object.DontDestroyOnLoad(GameObject.Find("EventSystem"));
        main.AddComponent<MainEntry>();
        return main;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineLoop.Frame(FrameTime);
        }
    }

    // The active object at a path under the UI root ("LoginPanel/NewGameBtn"), or the first active one of that name or text
    public static GameObject Find(string path)
    {
        Transform found = UIManager.Instance.UIRoot.Find(path);
        if (found != null && found.gameObject.activeInHierarchy)
        {
            return found.gameObject;
        }
        string name = path.Substring(path.LastIndexOf('/') + 1);
        foreach (Transform t in UIManager.Instance.UIRoot.GetComponentsInChildren<Transform>())
        {
            string text = t.GetComponent<Text>() != null ? t.GetComponent<Text>().text : null;
            if ((t.name == name || text == name || text == path) && t.gameObject.activeInHierarchy)
            {
                return t.gameObject;
            }
        }
        return null;
    }

    public static bool Click(string path)
    {
        return Click(Find(path));
    }

    public static bool Click(GameObject target)
    {
        if (target == null)
        {
            return false;
        }
        EventSystem.current.Click(target);
        EventSystem.current.pointerTarget = null;
        Frames(1);
        return true;
    }

    // A press held on the UI object at that path until Release
    public static bool Press(string path)
    {
        GameObject target = Find(path);
        if (target == null)
        {
            return false;
        }
        EventSystem.current.PointerDown(target);
        Frames(1);
        return true;
    }

    public static void Release()
    {
        EventSystem.current.PointerUp();
        EventSystem.current.pointerTarget = null;
        Frames(1);
    }

    public static bool Type(string path, string text)
    {
        GameObject target = Find(path);
        InputField field = target == null ? null : target.GetComponent<InputField>();
        if (field == null)
        {
            return false;
        }
        field.text = text;
        return true;
    }

    // A tap on the map at iso tile (x, y), whole numbers at a tile's centre, in the game's own iso grid:
    // the pointer over that point, pressed one frame and released
    public static void TapMap(float x, float y)
    {
        Vector3 world = new Vector3((x - y) * IsometricUtils.GridSize.x, (x + y) * IsometricUtils.GridSize.y, 0f);
        Input.mousePosition = GameObject.Find("GameCamera").GetComponent<Camera>().WorldToScreenPoint(world);
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    // A drag on the map by (dx, dy) screen pixels: pressed, moved a frame later, released
    public static void Drag(float dx, float dy)
    {
        Input.mousePosition = new Vector3(600f, 300f, 0f);
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.mousePosition += new Vector3(dx, dy, 0f);
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    // What the map shows in the camera: each building with its id and iso tile (roads, decorations and the
    // building being placed left out), and each actor with the iso position where he is seen, to the tenth of a tile
    public static string Look()
    {
        StringBuilder text = new StringBuilder();
        Camera camera = Singleton<MapManager>.Instance.Camera;
        Transform map = GameObject.Find("MapRoot").transform;
        foreach (Transform t in map.Find("BuildTransform"))
        {
            BuildProxy build = t.GetComponent<BuildProxy>();
            if (build != null && !build.Vo.IsPreview && build.Lo.Type != BuildType.Road && build.Lo.Type != BuildType.Decorate && OnScreen(camera, t.position))
            {
                text.AppendLine(build.Lo.Name + " " + build.Id + " " + build.IsoPosition.x + " " + build.IsoPosition.y);
            }
        }
        foreach (Transform t in map.Find("ActorTransform"))
        {
            if (t.gameObject.activeInHierarchy && OnScreen(camera, t.position))
            {
                // where he is seen, the middle of his collider (above his feet), in TapMap's grid the other way round
                BoxCollider body = t.GetComponentInChildren<BoxCollider>();
                Vector3 seen = body != null ? body.transform.TransformPoint(body.center) : t.position;
                float a = seen.x / IsometricUtils.GridSize.x, b = seen.y / IsometricUtils.GridSize.y;
                text.AppendLine(t.name + " " + ((a + b) / 2f).ToString("0.0") + " " + ((b - a) / 2f).ToString("0.0"));
            }
        }
        return text.ToString();
    }

    private static bool OnScreen(Camera camera, Vector3 position)
    {
        Vector3 screen = camera.WorldToScreenPoint(position);
        return screen.x >= 0 && screen.x <= Screen.width && screen.y >= 0 && screen.y <= Screen.height;
    }

    // The open panels and the active objects under them, with their texts
    public static string Ui()
    {
        StringBuilder text = new StringBuilder();
        foreach (Transform panel in UIManager.Instance.UIRoot)
        {
            if (panel.gameObject.activeInHierarchy)
            {
                Print(panel, 0, text);
            }
        }
        return text.ToString();
    }

    private static void Print(Transform t, int depth, StringBuilder text)
    {
        Text label = t.GetComponent<Text>();
        text.Append(' ', depth * 2).Append(t.name);
        if (label != null && label.text.Length > 0)
        {
            text.Append(": \"").Append(label.text.Replace("\n", "\\n")).Append('"');
        }
        text.AppendLine();
        foreach (Transform child in t)
        {
            if (child.gameObject.activeInHierarchy)
            {
                Print(child, depth + 1, text);
            }
        }
    }

    public static void Main(string[] args)
    {
        Boot(args.Length > 0 ? args[0] : Application.persistentDataPath);
        Frames(1);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string usage = Array.Find(Usage, u => u.Split(' ')[0] == words[0]);
            if (usage != null && words.Length < usage.Split('[')[0].Trim().Split(' ').Length)
            {
                Console.WriteLine("usage: " + usage);
                continue;
            }
            switch (words[0])
            {
                case "frames":
                    Frames(int.Parse(words[1]));
                    break;
                case "ui":
                    Console.Write(Ui());
                    break;
                case "click":
                    Console.WriteLine(Click(words[1]) ? "clicked " + words[1] : "no object " + words[1]);
                    break;
                case "press":
                    Console.WriteLine(Press(words[1]) ? "pressed " + words[1] : "no object " + words[1]);
                    break;
                case "release":
                    Release();
                    break;
                case "type":
                    Console.WriteLine(Type(words[1], words.Length > 2 ? words[2] : "") ? "typed" : "no input field " + words[1]);
                    break;
                case "map":
                    if (words.Length > 2)
                    {
                        TapMap(float.Parse(words[1]), float.Parse(words[2]));
                    }
                    else
                    {
                        Console.Write(Look());
                    }
                    break;
                case "drag":
                    Drag(float.Parse(words[1]), float.Parse(words[2]));
                    break;
                case "open":
                    // a screen nothing in the game opens, as the game would open it, its number as the type it reads
                    Type panel = typeof(MainEntry).Assembly.GetType(words[1]);
                    object arg = words.Length < 3 ? null : words[1] == "ReLoginRewardPanel" ? float.Parse(words[2])
                        : Array.IndexOf(new[] { "RenamePanel", "ResearchPanel", "SelectBuildMenuPanel", "DismantleTimePanel" }, words[1]) >= 0 ? long.Parse(words[2]) : (object)int.Parse(words[2]);
                    Console.WriteLine(panel != null && (arg != null ? UIManager.Instance.Open(panel, arg) : UIManager.Instance.Open(panel)) != null ? "opened " + words[1] : "no panel " + words[1]);
                    break;
                case "quit":
                    // as Unity does on quitting
                    PlayerPrefs.Save();
                    return;
                default:
                    Console.WriteLine("commands: " + string.Join(", ", Usage));
                    break;
            }
        }
        PlayerPrefs.Save();
    }
}
