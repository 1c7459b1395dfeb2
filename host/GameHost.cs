using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: starts the main scene and turns typed commands into touches, clicks and
/// frames. swipe left|right|up|down, click NAME, call TYPE.METHOD [ARGS], open NAME, close NAME,
/// key escape, wait SECONDS, show, board, quit. NAME may be a path "a/b" below an active object.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// Game time run after each command, long enough for the animations it starts.
    /// </summary>
    public const float SettleTime = 2f;

    /// <summary>
    /// Set by the quit command or by the game's Application.Quit; the start then ends.
    /// </summary>
    public static bool quit;

    static GameHost()
    {
        Application.quitting += () => quit = true;
    }

    /// <summary>
    /// Starts the game as a launch does: the statics a new process would have, then the main scene.
    /// </summary>
    public static void Boot(string dataPath = null)
    {
        if (dataPath != null)
            Application.persistentDataPath = dataPath;
        EngineLoop.Unload();
        quit = false;
        PlayerData.instance = null;
        MainSceneScript.isDirectGame = false;
        MainSceneScript.playCount = 0;
        MainSceneScript.stageNum = 0;
        MainSceneScript.mode = GameMode.Classic;
        Simulator.classicMapSize = MAPSIZE.MAP_4x4;
        Data_Manager.isSceneLoading = false;
        UIHardMode.IsHardmodeAction = false;
        SceneManager.Register(Button_Manager.MAIN_SCENE, MainScene.Build);
        EngineLoop.Build(MainScene.Build);
        EngineLoop.Run(SettleTime);
    }

    /// <summary>
    /// Runs one command; an exception in the game's code is logged and play goes on, as in Unity.
    /// </summary>
    public static void Command(string line)
    {
        try
        {
            Execute(line);
        }
        catch (Exception e)
        {
            Debug.LogError(e.InnerException ?? e);
        }
    }

    static void Execute(string line)
    {
        var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return;
        switch (parts[0])
        {
            case "swipe":
                Swipe(parts[1]);
                break;
            case "click":
                // The rest of the line, so a row name with spaces ("Cell 0 to 3/stage1") may be quoted.
                Click(Find(line.Trim().Substring(5).Trim().Trim('"'), true));
                break;
            case "call":
                Call(parts[1], parts.Skip(2).ToArray());
                break;
            case "open":
            case "close":
                Find(parts[1], false).SetActive(parts[0] == "open");
                break;
            case "key":
                Input.SimulateKeyDown(KeyCode.Escape);
                break;
            case "wait":
                EngineLoop.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                return;
            case "show":
                Show();
                return;
            case "board":
                Data_Manager.Instance.m_Game_Manager.PrintDebug();
                return;
            case "quit":
                quit = true;
                return;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        EngineLoop.Run(SettleTime);
    }

    /// <summary>
    /// A drag across the board: pressed at its centre, moved past the threshold, released.
    /// </summary>
    static void Swipe(string direction)
    {
        var center = (Vector3)RectTransformUtility.WorldToScreenPoint(MainSceneScript.Instance.camUI, Data_Manager.Instance.m_BGPanel_Manager.m_BoardCenter.position);
        var move = (Vector3)(direction == "left" ? new Vector2(-200, 0) : direction == "right" ? new Vector2(200, 0)
            : direction == "up" ? new Vector2(0, 200) : new Vector2(0, -200));
        Input.SimulateMouse(center, true);
        EngineLoop.Step();
        Input.SimulateMouse(center + move, true);
        EngineLoop.Step();
        Input.SimulateMouse(center + move, false);
    }

    /// <summary>
    /// The object named (or at the path below an active object), active only or any.
    /// </summary>
    static GameObject Find(string name, bool activeOnly)
    {
        var path = name.Split('/', 2);
        foreach (var go in GameObject.s_All)
        {
            if (go.name != path[0] || go.isPrefab || (activeOnly ? !go.activeInHierarchy : go == null))
                continue;
            if (path.Length == 1)
                return go;
            var child = go.transform.Find(path[1]);
            if (child != null && (!activeOnly || child.gameObject.activeInHierarchy))
                return child.gameObject;
        }
        throw new ArgumentException("no object " + name);
    }

    /// <summary>
    /// A tap on the object: it lands unless every graphic on it refuses raycasts; then its Button,
    /// or its pointer down, up and click handlers, up through its parents like Unity's events.
    /// </summary>
    static void Click(GameObject go)
    {
        var graphics = go.GetComponentsInChildren<Graphic>();
        if (graphics.Length > 0 && !graphics.Any(g => g.raycastTarget))
            return;
        var data = new PointerEventData(null);
        for (var t = go.transform; t != null; t = t.parent)
        {
            var handlers = t.GetComponents<Component>();
            if (!handlers.Any(h => h is IPointerDownHandler || h is IPointerUpHandler || h is IPointerClickHandler))
                continue;
            foreach (var h in handlers.OfType<IPointerDownHandler>())
                h.OnPointerDown(data);
            foreach (var h in handlers.OfType<IPointerUpHandler>())
                h.OnPointerUp(data);
            foreach (var h in handlers.OfType<IPointerClickHandler>())
                h.OnPointerClick(data);
            return;
        }
    }

    /// <summary>
    /// What a scene button's persistent call does: the public method on the active component of
    /// that type, with the arguments converted to its parameters.
    /// </summary>
    static void Call(string target, string[] args)
    {
        var names = target.Split('.');
        var component = GameObject.s_All.Where(go => go.activeInHierarchy)
            .SelectMany(go => go.GetComponents<Component>())
            .First(c => c.GetType().Name == names[0]);
        var method = component.GetType().GetMethods().First(m => m.Name == names[1] && m.GetParameters().Length >= args.Length
            && m.GetParameters().Count(p => !p.IsOptional) <= args.Length);
        var values = method.GetParameters().Select((p, i) => i >= args.Length ? p.DefaultValue
            : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
            : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        method.Invoke(component, values);
    }

    /// <summary>
    /// Prints the active texts, the open popups, the playing sounds and the mixer snapshot.
    /// </summary>
    static void Show()
    {
        var active = GameObject.s_All.Where(go => go.activeInHierarchy).ToList();
        foreach (var text in active.SelectMany(go => go.GetComponents<TMP_Text>()).Where(t => !string.IsNullOrEmpty(t.text)))
            Console.WriteLine(text.name + ": " + text.text.Replace("\n", "\\n"));
        Console.WriteLine("popups: " + string.Join(", ", active.Where(go => go.name.EndsWith("_popup") || go.name == "music_shop" || go.name == "collection_preview").Select(go => go.name)));
        Console.WriteLine("sounds: " + string.Join(", ", active.SelectMany(go => go.GetComponents<AudioSource>()).Where(s => s.isPlaying && s.volume > 0).Select(s => s.name + "(" + s.clip?.name + ")")));
        Console.WriteLine("snapshot: " + AudioMixerSnapshot.current?.name);
    }
}
