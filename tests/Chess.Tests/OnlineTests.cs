/*
 * These tests start a chatroom.exe server on a free loopback port and run two game programs that
 * read commands one line at a time while they run. The usual order is StartRoom, two Player
 * instances, then LogIn and Name before any invitation. Output arrives on a background reader, so
 * checks poll with ShowUntil or Until for up to 15 s. One test answers the program with a bare
 * HttpListener to read its login address. Another posts to the room's pages through a WebClient as
 * a third client.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// Two game programs play online through the chat room stand-in.
public class OnlineTests
{
    /// <summary>A game program driven command by command while its frames run.</summary>
    private sealed class Player : IDisposable
    {
        /// <summary>
        /// This process's standard input stays open, unlike Game.Play's, so commands can be sent
        /// while frames run.
        /// </summary>
        private readonly Process process;
        /// <summary>
        /// Output is appended by the process's reader callback and read by the test thread, so
        /// every access locks it.
        /// </summary>
        private readonly StringBuilder output = new StringBuilder();

        /// <summary>
        /// Each player gets its own fresh data folder and the given room address.
        /// </summary>
        public Player(string room)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "chess.exe") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.EnvironmentVariables["CHESS_DATA_DIR"] = Game.NewDataDir();
            start.EnvironmentVariables["CHESS_ROOM_URL"] = room;
            process = Process.Start(start);
            process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            Send("wait 0.5");
        }

        /// <summary>
        /// This returns a snapshot of all output so far, taken under the lock.
        /// </summary>
        public string Output { get { lock (output) return output.ToString(); } }

        public void Send(params string[] commands)
        {
            foreach (string command in commands) process.StandardInput.WriteLine(command);
        }

        /// <summary>
        /// Show returns only text printed after the show command was sent, within a fixed 400 ms.
        /// That text may hold other printed lines or miss a slow show, so callers check it with
        /// ShowUntil.
        /// </summary>
        public string Show()
        {
            int before = Output.Length;
            Send("show");
            Thread.Sleep(400);
            return Output.Substring(before);
        }

        /// <summary>Shows again every few hundred milliseconds until the show passes the check, within 15 s, and returns that show.</summary>
        public string ShowUntil(Func<string, bool> check) => Until(Show, check);

        /// <summary>The player's own name in the lobby: the name whose status is "me".</summary>
        public string Name()
        {
            // Grid cells are read from "(x) text" and skipped up to the first that starts with
            // "PC". The rest is taken as a name column followed by a status column of the same
            // length, so the name sits half the array before "me". For example, cells PC1, PC2,
            // me, available give "me" at index 2, and 2 - 4/2 = 0 picks PC1.
            string[] cells = Regex.Matches(Show(), "grid \"\\(.\\) ([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).SkipWhile(c => !c.StartsWith("PC")).ToArray();
            return cells[Array.IndexOf(cells, "me") - cells.Length / 2];
        }

        public void Dispose()
        {
            // Closing standard input ends the command stream. If the program has not exited within
            // 10 s, it is killed.
            process.StandardInput.Close();
            if (!process.WaitForExit(10000)) process.Kill();
        }
    }

    /// <summary>Reads again until what is read passes the check, within 15 s, and returns the last reading.</summary>
    private static string Until(Func<string> read, Func<string, bool> check)
    {
        // The first reading is always taken. After 15 s the last reading is returned even if it
        // fails the check, so callers assert on the result.
        Stopwatch clock = Stopwatch.StartNew();
        string text = read();
        while (!check(text) && clock.ElapsedMilliseconds < 15000) text = read();
        return text;
    }

    private static string FreeRoom(out int port)
    {
        // Port 0 makes the system pick a free port. The listener is stopped at once so the room
        // server or HttpListener can bind that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return "http://127.0.0.1:" + port + "/";
    }

    private static Process StartRoom(out string room)
    {
        room = FreeRoom(out int port);
        // The port goes to the server as its argument.
        Process server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "chatroom.exe") + "\" " + port)
        { UseShellExecute = false, RedirectStandardOutput = true });
        // Reading one line waits until the server has printed something before any player
        // connects.
        server.StandardOutput.ReadLine();
        return server;
    }

    // A logs in to the lobby first, then B.
    private static void LogIn(Player a, Player b)
    {
        // A must see itself as "me" before B clicks Online, so A logs in first. Both then wait
        // until each lobby shows a "me" row and an "available" row.
        a.Send("click Settings", "click Online");
        a.ShowUntil(s => s.Contains(") me\""));
        b.Send("click Settings", "click Online");
        foreach (Player p in new[] { a, b }) p.ShowUntil(s => s.Contains(") me\"") && s.Contains(") available\""));
    }

    [Fact]
    public void LoginSendsTheStatusWithTheName()
    {
        // A room that answers nothing and notes the addresses it is asked for, up to the login.
        string room = FreeRoom(out _), login = string.Empty;
        // Each request is answered with an empty response, and the loop stops at the first address
        // containing blab.php. If no request arrives within 15 s, the test fails.
        HttpListener fake = new HttpListener();
        fake.Prefixes.Add(room);
        fake.Start();
        using (Player a = new Player(room))
        {
            a.Send("click Settings", "click Online");
            while (!login.Contains("blab.php"))
            {
                System.Threading.Tasks.Task<HttpListenerContext> request = fake.GetContextAsync();
                Assert.True(request.Wait(15000));
                login = request.Result.Request.RawUrl;
                request.Result.Response.Close();
            }
        }
        fake.Stop();
        // %23 is the URL-encoded '#', so the login name begins "available#PC".
        Assert.Contains("blab.php?blab_name=available%23PC", login);
    }

    [Fact]
    public void LobbyShowsPlayersAndInvitationsThatAreCancelledRefusedOrFromAnotherVersion()
    {
        using (Process server = StartRoom(out string room))
        using (Player a = new Player(room))
        using (Player b = new Player(room))
        using (WebClient stranger = new WebClient())
        {
            LogIn(a, b);
            string nameA = a.Name(), nameB = b.Name();
            string lobby = a.Show();
            Assert.Contains("label \"Online Players\"", lobby);
            Assert.Contains(") " + nameB + "\"", lobby);
            Assert.Contains(") available\"", lobby);

            // B selects A's row and invites A. A sees the invitation, then its cancellation after
            // B clicks Cancel.
            b.Send("click " + nameA, "click Invite");
            string invitation = "label \"You have been invited to play online by " + nameB + ".";
            Assert.Contains(invitation, a.ShowUntil(s => s.Contains(invitation)));
            b.Send("click Cancel");
            string cancelled = "label \"Invitation cancelled from " + nameB + "\"";
            Assert.Contains(cancelled, a.ShowUntil(s => s.Contains(cancelled)));
            // The wait ends only when the cancellation notice has gone and the lobby's Logout
            // button is back.
            a.ShowUntil(s => s.Contains("button \"Logout\"") && !s.Contains(cancelled));

            // The stranger joins by reading the room's page directly. It takes the eighth line and
            // strips the text around the id.
            string id = stranger.DownloadString(room + "blab.php?blab_name=available").Split('\n')[7].Replace("ajx_user=parseInt('", "").Replace("');", "");
            // The stranger's post: a line, or none to read the room.
            Func<string, string> post = line =>
            {
                // Every post sends the stranger's id, the name "available#Stranger" and ajx_last
                // 0. Only a non-null line adds ajx_line, and the room's reply is returned as text.
                NameValueCollection form = new NameValueCollection { { "ajx_user", id }, { "ajx_name", "available#Stranger" }, { "ajx_last", "0" } };
                if (line != null) form.Add("ajx_line", line);
                return Encoding.UTF8.GetString(stranger.UploadValues(room + "aroom.php", form));
            };
            // An invitation line prefixed "002" makes A show the different-version notice. The
            // "001" line below is handled as an invitation of A's own version instead.
            post("002 Chess invitation to " + nameA);
            string otherVersion = "label \"Stranger sent you an invitation from a different game version.";
            Assert.Contains(otherVersion, a.ShowUntil(s => s.Contains(otherVersion)));

            b.Send("click Invite");
            a.ShowUntil(s => s.Contains(invitation));
            // While B's invitation waits, A denies the stranger's at once, in the form an inviter reads.
            post("001 Chess invitation to " + nameA);
            string denied = "*001 Invitation denied from " + nameA + " to Stranger|";
            // The room is read every 400 ms until the denial line appears in it.
            Assert.Contains(denied, Until(() => { Thread.Sleep(400); return post(null); }, l => l.Contains(denied)));
            // A answers No to B's invitation, and B is told that A did not accept.
            a.Send("click No");
            string refused = "label \"" + nameA + " did not accept your invitation.\"";
            Assert.Contains(refused, b.ShowUntil(s => s.Contains(refused)));

            // B chooses the stranger, the last row, who then leaves: Invite takes the last row left, B itself.
            b.Send("click Stranger");
            // "(*)" marks the stranger's row as B's selection.
            b.ShowUntil(s => s.Contains("(*) Stranger"));
            // The stranger leaves through the room's logout page with its id.
            stranger.DownloadString(room + "logout.php?name=" + id);
            b.ShowUntil(s => s.Contains("button \"Logout\"") && !s.Contains("Stranger") && !s.Contains(refused));
            b.Send("click Invite");
            string another = "label \"Please invite another player\"";
            Assert.Contains(another, b.ShowUntil(s => s.Contains(another)));

            // After A logs out, A's name must vanish from B's lobby.
            a.Send("click Logout");
            Assert.DoesNotContain(nameA, b.ShowUntil(s => s.Contains("button \"Logout\"") && !s.Contains(nameA)));
            // Disposing a Process does not end it, so the room server is killed here.
            server.Kill();
        }
    }

    [Fact]
    public void InvitedGameCarriesMovesPromotionChatAndSurrender()
    {
        using (Process server = StartRoom(out string room))
        using (Player a = new Player(room))
        using (Player b = new Player(room))
        {
            LogIn(a, b);
            string nameA = a.Name(), nameB = b.Name();
            // B invites and A accepts, so B moves first with the white pieces.
            b.Send("click " + nameA, "click Invite");
            a.ShowUntil(s => s.Contains("button \"Yes\""));
            a.Send("click Yes");
            string[] moves = { "h2 h4", "g7 g5", "h4 g5", "h7 h6", "g5 h6", "f8 g7", "h6 g7", "g8 f6", "g7 h8" };
            for (int i = 0; i < moves.Length; i++)
            {
                // Each side moves once its own name label shows that it is to move.
                Player mover = i % 2 == 0 ? b : a;
                // This pattern matches the mover's label, an escaped newline and clock text, then
                // "(white)".
                string turn = "label \"" + (mover == b ? nameB : nameA) + "\\\\n[^\"]*\" \\(white\\)";
                mover.ShowUntil(s => Regex.IsMatch(s, turn));
                // No wait follows the taps, because the next loop pass polls until the other
                // side's turn shows.
                mover.Send("tap " + moves[i].Split(' ')[0], "tap " + moves[i].Split(' ')[1]);
            }
            // The last move, g7-h8, takes the rook and reaches rank 8, so B is asked which piece
            // to promote to.
            string promote = "[Promote Pawn] button \"Queen\"";
            Assert.Contains(promote, b.ShowUntil(s => s.Contains(promote)));
            b.Send("click Queen");
            // The expected board has the bishop, knight and rook gone from f8, g8 and h8, a white
            // queen on h8, and white's h-pawn gone.
            string board = "rnbqk..Q/pppppp../.....n../......../......../......../PPPPPPP./RNBQKBNR";
            string showA = a.ShowUntil(s => Game.Board(s) == board), showB = b.ShowUntil(s => Game.Board(s) == board);
            // A plays black, so A's view is turned 180 degrees.
            Assert.Contains("camera: turned 180 degrees", showA);
            Assert.Equal(board, Game.Board(showA));
            Assert.Equal(board, Game.Board(showB));

            a.Send("click Chat", "type hello from A", "click Send");
            b.Send("click Chat");
            b.ShowUntil(s => s.Contains(": hello from A"));
            b.Send("type hi from B", "click Send");
            // In A's chat label, each line must be eight characters, a colon and the text, with
            // A's message first.
            string chat = "\\[Chat\\] label \"\\\\n.{8}: hello from A\\\\n.{8}: hi from B\"";
            Assert.Matches(chat, a.ShowUntil(s => Regex.IsMatch(s, chat)));

            // A surrenders and confirms. B is asked whether to continue, and answering No names a
            // PC player as the winner.
            a.Send("click Surrender", "click Yes");
            string question = "will win this match.\\n\\nDo you want to continue playing?\"";
            Assert.Contains(question, b.ShowUntil(s => s.Contains(question)));
            b.Send("click No");
            string winner = "label \"PC\\w+ is the winner.";
            Assert.Matches(winner, b.ShowUntil(s => Regex.IsMatch(s, winner)));
            b.Send("click No");
            // A second No on B's side ends at the Settings screen.
            Assert.Contains("screen: Settings", b.ShowUntil(s => s.Contains("screen: Settings")));
            server.Kill();
        }
    }
}
