/*
 * Builds each screen by name out of new GameObjects. Game gets the board first, then a camera
 * whose CameraControl targets the board found by name, a monitor object and the GUI scripts. The
 * other screens each get one GUI object holding their script and GUINavegation. The squares are
 * placed by SquareCentre, which Program also uses to turn square names into positions and back.
 * Add fills a script's unset public style, skin, texture and string-array fields, so drawing code
 * finds an object there.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds each screen the scripts load, with the objects, names and inspector values a scene would
/// hold: blank placeholders for art and sound, the pieces of the five board sets, the bundled games.
/// </summary>
public static class Screens
{
    /// <summary>
    /// The order gives each set's index: repo.set1 and ghostSet1 get Marathon, and so on. The names
    /// also label piece textures and sound clips.
    /// </summary>
    public static readonly string[] Sets = { "Marathon", "Hastings", "Agincourt", "Gettysburg", "Waterloo" };

    // A square is 1.4 units wide and the board is centred on 0: files along x, ranks along z.
    public const float SquareSize = 1.4f;

    public static void Build(string name)
    {
        switch (name)
        {
            case "Intro":
                PlayIntroSound intro = Add<PlayIntroSound>(new GameObject("Intro"));
                // The players are every .pgn file in the games folder beside the executable,
                // sorted by path, each as a TextAsset named after its file. A missing folder makes
                // Directory.GetFiles throw.
                intro.lite = true;
                intro.players = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "games"), "*.pgn")
                    .OrderBy(f => f).Select(f => new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllText(f))).ToArray();
                break;
            case "Game":
                // The board must exist before the camera, since GameObject.Find("ChessBoard")
                // below looks it up by name.
                BuildBoard();
                GameObject camera = new GameObject("Main Camera");
                camera.AddComponent<Camera>();
                camera.AddComponent<AudioSource>();
                // The camera is tilted 60 degrees about x to look down on the board.
                camera.transform.eulerAngles = new Vector3(60, 0, 0);
                CameraControl control = Add<CameraControl>(camera);
                control.target = GameObject.Find("ChessBoard").transform;
                control.distance = 17;
                control.constDegrees = 2;
                control.camSpeed = 90;
                control.check = new AudioClip("check");
                control.checkmate = new AudioClip("checkmate");
                GameObject monitor = new GameObject("Monitor");
                monitor.AddComponent<AudioSource>().clip = new AudioClip("click");
                Add<GameMonitor>(monitor);
                Add<TrialControl>(monitor);
                GameObject gui = new GameObject("GUI");
                Add<GameGUI>(gui);
                Add<GUINavegation>(gui);
                break;
            case "Settings":
                GameObject settings = new GameObject("GUI");
                Add<GUISettingss>(settings);
                Add<GUIQuabetix>(settings);
                Add<GUINavegation>(settings);
                break;
            case "Instructions":
                GameObject instructions = new GameObject("GUI");
                Add<GUIInstructions>(instructions);
                Add<GUINavegation>(instructions);
                break;
            case "About":
                GameObject about = new GameObject("GUI");
                Add<GUIAbout>(about);
                Add<GUINavegation>(about);
                break;
            default:
                throw new ArgumentException("no screen " + name);
        }
    }

    private static void BuildBoard()
    {
        GameObject board = new GameObject("ChessBoard");
        ChessRepo repo = Add<ChessRepo>(board);
        Add<ChessManager>(board);
        for (int file = 0; file < 8; file++)
            for (int rank = 0; rank < 8; rank++)
            {
                // Names run "a1" to "h8", the names ChessManager finds with transform.Find.
                // Parenting each square to the board lets Find on the board's transform reach it.
                GameObject square = new GameObject(ChessManager.lettersCood[file] + (rank + 1));
                square.transform.position = SquareCentre(file, rank);
                square.transform.parent = board.transform;
                square.AddComponent<Renderer>();
                // The collider covers the whole 1.4 by 1.4 square, 0.2 units thick.
                square.AddComponent<Collider>().size = new Vector3(SquareSize, 0.2f, SquareSize);
                // Both controls are added, and ChessManager.Start enables one of them for the
                // chosen input mode.
                Add<SquareControl>(square);
                Add<SquareControlClick>(square);
            }

        // Skip(1) drops the enum's first name, so index 0 of each set holds enum value 1's piece,
        // matching MakePiece's piece - 1 lookup.
        string[] pieces = Enum.GetNames(typeof(ChessClassicEngine.setPieces)).Skip(1).ToArray();
        GameObject[][] sets = new GameObject[5][], ghosts = new GameObject[5][];
        for (int s = 0; s < 5; s++)
        {
            // Real pieces are named like "Marathon wKnight" and ghosts like "Marathon ghost
            // wKnight", in enum order.
            sets[s] = pieces.Select(p => Piece(Sets[s] + " " + p, false)).ToArray();
            ghosts[s] = pieces.Select(p => Piece(Sets[s] + " ghost " + p, true)).ToArray();
        }
        repo.set1 = sets[0]; repo.set2 = sets[1]; repo.set3 = sets[2]; repo.set4 = sets[3]; repo.set5 = sets[4];
        repo.ghostSet1 = ghosts[0]; repo.ghostSet2 = ghosts[1]; repo.ghostSet3 = ghosts[2]; repo.ghostSet4 = ghosts[3]; repo.ghostSet5 = ghosts[4];
        // There is one grab clip and one drop clip for each set, in Sets order.
        repo.setAudioClipsGrab = Sets.Select(s => new AudioClip(s + " grab")).ToArray();
        repo.setAudioClipsDrop = Sets.Select(s => new AudioClip(s + " drop")).ToArray();
    }

    /// <summary>
    /// a1 gives (-4.9, 0, -4.9), and the board spans -5.6 to 5.6 on both axes.
    /// </summary>
    public static Vector3 SquareCentre(int file, int rank) =>
        new Vector3((file - 3.5f) * SquareSize, 0, (rank - 3.5f) * SquareSize);

    // A piece prefab: a placeholder body named after its set, with a collider for the touches.
    private static GameObject Piece(string name, bool ghost)
    {
        GameObject piece = new GameObject(name);
        // The texture carries the piece's name, which Show reads to name the set.
        piece.AddComponent<Renderer>().material.mainTexture = new Texture2D(name);
        if (ghost)
            Add<GhostPieceControl>(piece);
        else
        {
            // Only real pieces get a collider, 1.2 by 2 by 1.2; ghosts have none.
            piece.AddComponent<Collider>().size = new Vector3(1.2f, 2, 1.2f);
            Add<PieceControl>(piece);
        }
        return Runtime.MakePrefab(piece);
    }

    /// <summary>Adds a script with blank placeholders in its empty style, skin and texture fields.</summary>
    private static T Add<T>(GameObject o) where T : Component
    {
        T script = o.AddComponent<T>();
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // Fields the script has already set are kept.
            if (f.GetValue(script) != null) continue;
            if (f.FieldType == typeof(GUIStyle)) f.SetValue(script, new GUIStyle());
            else if (f.FieldType == typeof(GUISkin)) f.SetValue(script, new GUISkin());
            else if (f.FieldType == typeof(Texture2D)) f.SetValue(script, new Texture2D(f.Name));
            else if (f.FieldType == typeof(string[])) f.SetValue(script, new string[0]);
        }
        return script;
    }
}
