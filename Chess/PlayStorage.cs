using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Games kept as PGN files in the games folder, one file a player, several games a file.
/// </summary>
public class PlayStorage
{
    public string player1 = "?";
    public string player2 = "?";
    public int round = 1;
    /// <summary>
    /// The game's moves in SAN, as UpdateBoardFromMoves reads them.
    /// </summary>
    public string[] playlist = new string[0];

    private static string FilesPath => Application.persistentDataPath + "/ChessGames";

    public PlayStorage()
    {
    }

    /// <summary>
    /// A game to save. The position, turn, en passant square and counters follow from the moves,
    /// so only the moves are kept.
    /// </summary>
    public PlayStorage(string boardState, string[] sanMoves, bool isAgainstComputer, string myColor,
                       bool isWhiteTurn, sbyte passantSquare, int idleMoveCounter, int moveNumber)
    {
        playlist = sanMoves;
    }

    /// <summary>
    /// The names of the game files, without .pgn.
    /// </summary>
    public static string[] GetGameList()
    {
        if (!Directory.Exists(FilesPath))
            return null;
        List<string> files = new List<string>();
        foreach (string file in Directory.GetFiles(FilesPath, "*.pgn"))
            files.Add(Path.GetFileNameWithoutExtension(file));
        files.Sort(StringComparer.Ordinal);
        return files.ToArray();
    }

    /// <summary>
    /// One title a game of the file, such as "Paul Morphy - Duke Karl 1858".
    /// </summary>
    public string[] LoadGameList(string file)
    {
        List<string> titles = new List<string>();
        foreach (Dictionary<string, string> game in ReadGames(file))
            titles.Add(game["White"] + " - " + game["Black"] + " " + game["Date"].Split('.')[0]);
        return titles.ToArray();
    }

    /// <summary>
    /// Fills the players, round and moves from the index-th game of the file.
    /// </summary>
    public void LoadGameState(string file, string title, int index)
    {
        Dictionary<string, string> game = ReadGames(file)[index];
        player1 = game["White"];
        player2 = game["Black"];
        Match number = Regex.Match(game["Round"], "^[0-9]+");
        round = number.Success ? int.Parse(number.Value) : 1;
        playlist = game["Moves"].Length == 0 ? new string[0] : game["Moves"].Split(' ');
    }

    /// <summary>
    /// Adds the game to the end of the file.
    /// </summary>
    public void SaveGameState(string file)
    {
        string result = "*";
        if (playlist.Length > 0 && playlist[playlist.Length - 1].Contains("#"))
            result = playlist.Length % 2 != 0 ? "1-0" : "0-1";
        else if (GUINavegation.isStalemate)
            result = "1/2-1/2";

        StringBuilder pgn = new StringBuilder();
        pgn.Append("[Event \"Chess\"]\n[Site \"?\"]\n[Date \"" + DateTime.Now.ToString("yyyy.MM.dd") + "\"]\n");
        pgn.Append("[Round \"" + round + "\"]\n[White \"" + player1 + "\"]\n[Black \"" + player2 + "\"]\n[Result \"" + result + "\"]\n\n");
        for (int i = 0; i < playlist.Length; i++)
            pgn.Append((i % 2 == 0 ? (i / 2 + 1) + ". " : string.Empty) + playlist[i] + " ");
        pgn.Append(result + "\n\n");

        Directory.CreateDirectory(FilesPath);
        File.AppendAllText(FilesPath + "/" + file + ".pgn", pgn.ToString());
    }

    /// <summary>
    /// The games of a file: their tags, and under "Moves" the SAN moves without move numbers,
    /// comments, annotations and result.
    /// </summary>
    private List<Dictionary<string, string>> ReadGames(string file)
    {
        List<Dictionary<string, string>> games = new List<Dictionary<string, string>>();
        Dictionary<string, string> game = null;
        StringBuilder moves = new StringBuilder();
        foreach (string line in File.ReadAllLines(FilesPath + "/" + file + ".pgn"))
        {
            Match tag = Regex.Match(line, "^\\s*\\[(\\w+)\\s+\"(.*)\"\\s*\\]");
            if (tag.Success)
            {
                // A tag after the moves of a game starts the next game.
                if (game == null || moves.Length > 0)
                {
                    AddGame(games, game, moves);
                    game = new Dictionary<string, string> { { "White", "?" }, { "Black", "?" }, { "Date", "?" }, { "Round", "?" } };
                    moves.Clear();
                }
                game[tag.Groups[1].Value] = tag.Groups[2].Value;
            }
            else if (game != null)
                moves.Append(Regex.Replace(line, ";.*", string.Empty) + " ");
        }
        AddGame(games, game, moves);
        return games;
    }

    private static void AddGame(List<Dictionary<string, string>> games, Dictionary<string, string> game, StringBuilder moves)
    {
        if (game == null)
            return;
        string text = Regex.Replace(moves.ToString(), "\\{[^}]*\\}|\\$[0-9]+|[0-9]+\\.(\\.\\.)?|1-0|0-1|1/2-1/2|\\*|[!?]+", " ");
        game["Moves"] = Regex.Replace(text.Trim(), "\\s+", " ");
        games.Add(game);
    }
}
