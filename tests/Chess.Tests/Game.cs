using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Runs the start program on a script of commands, as a user would, and reads what it prints.</summary>
public static class Game
{
    public static string NewDataDir() => Path.Combine(Path.GetTempPath(), "chess-test-" + Guid.NewGuid().ToString("N"));

    public static string Play(string script, string dataDir = null, string room = null)
    {
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "chess.exe") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        start.EnvironmentVariables["CHESS_DATA_DIR"] = dataDir ?? NewDataDir();
        if (room != null) start.EnvironmentVariables["CHESS_ROOM_URL"] = room;
        using (Process game = Process.Start(start))
        {
            game.StandardInput.Write(script.Replace("\r", ""));
            game.StandardInput.Close();
            string output = game.StandardOutput.ReadToEnd();
            Assert.True(game.WaitForExit(120000));
            return output;
        }
    }

    /// <summary>
    /// A data folder whose saved game holds only the given pieces, such as "h1=90" for the white
    /// king, with more preferences such as "Turn=black" as lines.
    /// </summary>
    public static string DataDirWithBoard(string prefs, params string[] pieces)
    {
        string[] board = Enumerable.Range(0, 120).Select(i => i < 21 || i > 98 || i % 10 == 0 || i % 10 == 9 ? "99" : "0").ToArray();
        foreach (string p in pieces)
            board[91 - 10 * (p[1] - '1') + (p[0] - 'a')] = p.Substring(3);
        string data = NewDataDir();
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "prefs.txt"), "BoardState=" + Uri.EscapeDataString(string.Join(",", board) + "*False,False,False*False,False,False") + "\n" + prefs);
        return data;
    }

    /// <summary>The screens that show printed, last first.</summary>
    public static string[] Shows(string output) =>
        output.Split(new[] { "screen: " }, StringSplitOptions.None).Skip(1).Reverse().Select(s => "screen: " + s).ToArray();

    /// <summary>The board of a show, its ranks 8 to 1 joined by '/', such as "rnbqkbnr/pppppppp/...".</summary>
    public static string Board(string show) =>
        string.Join("/", show.Split('\n').Where(l => l.Length > 4 && l.StartsWith("  ") && char.IsDigit(l[2]) && l[3] == ' ' && !l.Contains("\""))
            .Select(l => l.Substring(4).Replace(" ", "")));

    /// <summary>One rank of a board, such as "PPPPPPPP" for rank 2 at the start.</summary>
    public static string Rank(string board, int rank) => board.Split('/')[8 - rank];

    public const string Start = "rnbqkbnr/pppppppp/......../......../......../......../PPPPPPPP/RNBQKBNR";

    /// <summary>Taps each move "e2 e4" in turn, waiting for the piece to arrive.</summary>
    public static string Taps(params string[] moves) =>
        string.Concat(moves.Select(m => $"tap {m.Split(' ')[0]}\ntap {m.Split(' ')[1]}\nwait 1.2\n"));

    /// <summary>Drags each move "e2 e4" in turn.</summary>
    public static string Drags(params string[] moves) =>
        string.Concat(moves.Select(m => $"drag {m}\nwait 0.2\n"));

    public const string MatchMode = "wait 0.3\nclick Settings\nclick Match\nclick Game\nwait 0.5\n";
    public const string DragMatchMode = "wait 0.3\nclick Settings\nclick Match\nclick Drag and Drop\nclick Game\nwait 0.5\n";
}
