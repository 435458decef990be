/*
 * A console harness drives the game in place of Unity's player loop. Main sets the data folder and
 * room address, hands Screens.Build to Runtime and loads Intro. A background thread then queues
 * each line read from standard input, while the main thread runs a frame every 15 ms whenever no
 * line is waiting. Each command becomes simulated touches, a queued click, typed text, a slider
 * value or a key press, applied over one or more frames; most commands then run 0.2 seconds of
 * frames so the game can react before the next one. Show reads the board back from the positions
 * and names of the piece objects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// Plays Unity's part: loads the first screen and runs the frames, about sixty a second, while it
/// takes typed commands, one a line, until the input ends or "quit". Settings: CHESS_DATA_DIR (the data folder) and
/// CHESS_ROOM_URL (the chat room's address).
/// </summary>
public static class Program
{
    public const string Help = @"commands:
  show                  print the screen, its controls and the board
  click TEXT            click the control with that text
  tap SQUARE            tap a square, such as e2
  drag FROM TO [hold]   drag from a square to a square, or to 'off' the board;
                        with hold the finger stays down until drop
  drop                  lift the finger of a held drag
  doubletap             tap twice beside the board
  slide DX DY           slide one finger beside the board by DX, DY pixels
  pinch D               spread two fingers by D pixels (negative: pinch)
  type TEXT             type into the text field
  slider N VALUE        set the N-th slider (from 0)
  key NAME              press a key, such as return
  wait SECONDS          let the time pass
  pause                 pause the game, as a phone does
  quit                  quit the game";

    public static void Main()
    {
        Runtime.DataPath = Environment.GetEnvironmentVariable("CHESS_DATA_DIR") ?? Path.Combine(Environment.CurrentDirectory, "chess-data");
        string room = Environment.GetEnvironmentVariable("CHESS_ROOM_URL") ?? "http://127.0.0.1:8080/";
        GUIQuabetix.servername = room.EndsWith("/") ? room : room + "/";
        // Screens.Build is handed to Runtime as the builder of screens, and it is set before the
        // first Load.
        Runtime.BuildScreen = Screens.Build;
        Runtime.Load("Intro");
        // One frame runs before any command is read, so a show typed first has a drawn frame to
        // report.
        Runtime.RunFrame();

        // The frames go on while the next command is awaited, as time does in a game.
        BlockingCollection<string> commands = new BlockingCollection<string>();
        // The reader is a background thread, so a ReadLine still blocked after quit does not keep
        // the process alive.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                commands.Add(line);
            // After CompleteAdding, IsCompleted turns true only once the queue is empty, so lines
            // already queued still run before the loop ends.
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!commands.IsCompleted)
        {
            // TryTake waits up to 15 ms. When no line comes, a frame runs, so idle time still
            // advances the game.
            if (!commands.TryTake(out string line, 15))
            {
                Runtime.RunFrame();
                continue;
            }
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without running any frames.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (!Run(line)) break;
        }
    }

    /// <summary>Runs one command; false after quit.</summary>
    public static bool Run(string line)
    {
        // Splits at the first space only. The whole remainder stays in rest for commands whose
        // text may hold spaces (click, type, key), and args holds its separate words.
        string[] words = line.Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // show, wait and unknown commands return at once, and quit returns false. The others
            // break out of the switch to run the 0.2 seconds of frames below.
            switch (words[0])
            {
                case "show": Show(); return true;
                case "click": Click(rest); break;
                case "tap": Touch(Point(args[0])); break;
                case "drag": Drag(Point(args[0]), Point(args[1]), args.Length > 2 && args[2] == "hold"); break;
                // Ends the held finger at Input.mousePosition, then runs a frame with no touches,
                // as Touch and Drag also end.
                case "drop": Step(Finger(Input.mousePosition, Vector2.zero, TouchPhase.Ended)); Step(); break;
                // Both phases of the touch carry a tapCount of 2, at the same corner point that
                // slide starts from.
                case "doubletap": Touch(new Vector2(40, 40), 2); break;
                case "slide": Slide(Number(args[0]), Number(args[1])); break;
                case "pinch": Pinch(Number(args[0])); break;
                // The next TextField drawn while GUI is enabled takes this text.
                case "type": GUI.PendingText = rest; break;
                // N counts HorizontalSlider calls within one frame, from 0, so it depends on the
                // order the screen draws its sliders.
                case "slider": GUI.PendingSliders[int.Parse(args[0])] = Number(args[1]); break;
                case "key": Input.PressKey(rest); break;
                case "wait": Frames(Number(args[0])); return true;
                case "pause": Runtime.SendToAll("OnApplicationPause", true); break;
                case "quit": Runtime.SendToAll("OnApplicationQuit"); return false;
                default: Console.WriteLine(Help); return true;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("bad command: " + line + (e is ArgumentException ? " (" + e.Message + ")" : ""));
            return true;
        }
        // Gives the game 0.2 seconds of frames to answer the command.
        Frames(0.2f);
        return true;
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" parses whatever the machine's locale.
    /// </summary>
    private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs frames, about sixty a second, for the given seconds.</summary>
    public static void Frames(float seconds)
    {
        // The loop is bounded by Time.time rather than by a frame count. Being a do-while, it
        // always runs at least one frame, so wait 0 runs exactly one.
        float end = Time.time + seconds;
        do
        {
            Runtime.RunFrame();
            Thread.Sleep(15);
        }
        while (Time.time < end);
    }

    private static void Click(string text)
    {
        // The first enabled control drawn with exactly this text clears PendingClick. If it is
        // still set after the frame, nothing took the click, and clearing it afterwards keeps it
        // from firing on a later screen.
        GUI.PendingClick = text;
        Runtime.RunFrame();
        if (GUI.PendingClick != null)
            Console.WriteLine("no enabled control: " + text);
        GUI.PendingClick = null;
    }

    /// <summary>The screen point of a square, or a point beside the board for "off".</summary>
    private static Vector2 Point(string square)
    {
        // Screens other than Game have no main camera.
        if (Camera.main == null)
            throw new ArgumentException("no board on this screen");
        // "off" lies 40 pixels in from the right edge, at mid-height.
        if (square == "off")
            return new Vector2(Screen.width - 40, Screen.height / 2);
        // Only lowercase a to h and 1 to 8 are accepted, so "E2" or "e9" is reported as a bad
        // command.
        if (square.Length != 2 || square[0] < 'a' || square[0] > 'h' || square[1] < '1' || square[1] > '8')
            throw new FormatException();
        // "e2" gives file 4 and rank 1, so SquareCentre returns (0.7, 0, -3.5), which the camera
        // then maps to screen pixels.
        return Camera.main.WorldToScreenPoint(Screens.SquareCentre(square[0] - 'a', square[1] - '1'));
    }

    /// <summary>
    /// Each call sets the touches for exactly one frame. With no arguments, no finger is down.
    /// </summary>
    private static void Step(params UnityEngine.Touch[] touches)
    {
        Input.SetTouches(touches);
        Runtime.RunFrame();
        Thread.Sleep(15);
    }

    private static UnityEngine.Touch Finger(Vector2 at, Vector2 delta, TouchPhase phase, int taps = 1) =>
        new UnityEngine.Touch { position = at, deltaPosition = delta, phase = phase, tapCount = taps };

    private static void Touch(Vector2 at, int taps = 1)
    {
        // Began and Ended come at the same point, then a touchless frame follows, so the next
        // command starts with no finger down.
        Step(Finger(at, Vector2.zero, TouchPhase.Began, taps));
        Step(Finger(at, Vector2.zero, TouchPhase.Ended, taps));
        Step();
    }

    private static void Drag(Vector2 from, Vector2 to, bool hold)
    {
        Step(Finger(from, Vector2.zero, TouchPhase.Began));
        Vector2 at = from;
        for (int i = 1; i <= 10; i++)
        {
            // Ten Moved steps go in a straight line, each delta measured from the previous point.
            // From (100,100) to (200,100) the steps land at 110, 120 and so on up to 200, each
            // with a delta of (10,0).
            Vector2 next = new Vector2(from.x + (to.x - from.x) * i / 10, from.y + (to.y - from.y) * i / 10);
            Step(Finger(next, next - at, TouchPhase.Moved));
            at = next;
        }
        // With hold, the finger stays down at the target until a drop command.
        if (hold) return;
        Step(Finger(to, Vector2.zero, TouchPhase.Ended));
        Step();
    }

    private static void Slide(float dx, float dy) => Drag(new Vector2(40, 40), new Vector2(40 + dx, 40 + dy), false);

    private static void Pinch(float spread)
    {
        // The fingers start at x 300 and 700, at y 400. Each of ten steps moves each finger
        // spread/20 outward, so the gap changes by spread in all: pinch 100 takes it from 400 to
        // 500.
        float half = 200;
        Step(Finger(new Vector2(500 - half, 400), Vector2.zero, TouchPhase.Began), Finger(new Vector2(500 + half, 400), Vector2.zero, TouchPhase.Began));
        for (int i = 0; i < 10; i++)
        {
            half += spread / 20;
            Step(Finger(new Vector2(500 - half, 400), new Vector2(-spread / 20, 0), TouchPhase.Moved), Finger(new Vector2(500 + half, 400), new Vector2(spread / 20, 0), TouchPhase.Moved));
        }
        Step();
    }

    /// <summary>The screen: its name, the controls of the last frame, and on the Game screen the board.</summary>
    public static void Show()
    {
        Console.WriteLine("screen: " + Application.loadedLevelName);
        foreach (GuiControl c in GUI.Controls)
            Console.WriteLine("  " + c.ToString().Replace("\n", "\\n"));
        if (Application.loadedLevelName != "Game") return;

        Dictionary<string, string> pieces = new Dictionary<string, string>();
        List<string> marked = new List<string>(), ghosts = new List<string>();
        string set = null;
        foreach (GameObject o in Runtime.Objects)
        {
            if (o.GetComponent<PieceControl>() != null)
            {
                // Knight maps to N, since its second letter would be K like the King. Every other
                // piece uses the second character of its name, so wPawn gives P, and black pieces
                // print in lowercase.
                string letter = o.name.EndsWith("Knight") ? "N" : o.name.Substring(1, 1);
                // The key is the square under the piece. If two pieces share a square, the later
                // object wins, and pieces off the board fall under "off", which the grid never
                // prints.
                pieces[SquareAt(o.transform.position)] = o.name[0] == 'w' ? letter : letter.ToLower();
                // The texture names given in Screens.Piece begin with the set name, such as
                // "Marathon wPawn". The set shown is that of the last piece visited.
                set = o.GetComponent<Renderer>().material.mainTexture.name.Split(' ')[0];
            }
            // A square counts as marked when its renderer is on.
            if ((o.GetComponent<SquareControl>() != null) && o.GetComponent<Renderer>().enabled) marked.Add(o.name);
            if (o.GetComponent<GhostPieceControl>() is GhostPieceControl g) ghosts.Add(g.strFrom + "-" + g.strTo);
        }
        // Ranks print from 8 down to 1, so white sits at the bottom, and empty squares show as
        // ".".
        for (int rank = 8; rank >= 1; rank--)
            Console.WriteLine("  " + rank + " " + string.Join(" ", "abcdefgh".Select(f => pieces.TryGetValue(f.ToString() + rank, out string p) ? p : ".")));
        Console.WriteLine("    a b c d e f g h");
        Console.WriteLine("board set: " + set + "  marked: " + string.Join(" ", marked) + (ghosts.Count > 0 ? "  ghost: " + string.Join(" ", ghosts) : ""));
        CameraControl camera = Camera.main.GetComponent<CameraControl>();
        Console.WriteLine($"camera: turned {CameraControl.x:0} degrees, distance {camera.thedistance:0.0}");
    }

    /// <summary>The square under a point, or "off" beside the board.</summary>
    private static string SquareAt(Vector3 p)
    {
        // This inverts SquareCentre. x = 0.7 gives 0.7/1.4 + 4 = 4.5, floored to 4, which is "e";
        // z = -3.5 gives 1.5, floored to 1, which is rank 2.
        int file = (int)Math.Floor(p.x / Screens.SquareSize + 4), rank = (int)Math.Floor(p.z / Screens.SquareSize + 4);
        return file < 0 || file > 7 || rank < 0 || rank > 7 ? "off" : "abcdefgh"[file].ToString() + (rank + 1);
    }
}
