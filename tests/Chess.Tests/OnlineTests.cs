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

// Job 19: two game programs play online through the chat room stand-in.
public class OnlineTests
{
    /// <summary>A game program driven command by command while its frames run.</summary>
    private sealed class Player : IDisposable
    {
        private readonly Process process;
        private readonly StringBuilder output = new StringBuilder();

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

        public string Output { get { lock (output) return output.ToString(); } }

        public void Send(params string[] commands)
        {
            foreach (string command in commands) process.StandardInput.WriteLine(command);
        }

        public string Show()
        {
            int before = Output.Length;
            Send("show");
            Thread.Sleep(400);
            return Output.Substring(before);
        }

        /// <summary>The player's own name in the lobby: the name whose status is "me".</summary>
        public string Name()
        {
            string[] cells = Regex.Matches(Show(), "grid \"\\(.\\) ([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).SkipWhile(c => !c.StartsWith("PC")).ToArray();
            return cells[Array.IndexOf(cells, "me") - cells.Length / 2];
        }

        public void Dispose()
        {
            process.StandardInput.Close();
            if (!process.WaitForExit(10000)) process.Kill();
        }
    }

    private static Process StartRoom(out string room)
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        room = "http://127.0.0.1:" + port + "/";
        Process server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "chatroom.exe") + "\" " + port)
        { UseShellExecute = false, RedirectStandardOutput = true });
        server.StandardOutput.ReadLine();
        return server;
    }

    // A logs in to the lobby first, then B.
    private static void LogIn(Player a, Player b)
    {
        a.Send("click Settings", "click Online");
        Thread.Sleep(1000);
        b.Send("click Settings", "click Online");
        Thread.Sleep(5000);
    }

    [Fact]
    public void LobbyShowsPlayersAndInvitationsThatAreCancelledRefusedOrFromAnotherVersion()
    {
        using (Process server = StartRoom(out string room))
        using (Player a = new Player(room))
        using (Player b = new Player(room))
        {
            LogIn(a, b);
            string nameA = a.Name(), nameB = b.Name();
            string lobby = a.Show();
            Assert.Contains("label \"Online Players\"", lobby);
            Assert.Contains(") " + nameB + "\"", lobby);
            Assert.Contains(") available\"", lobby);

            b.Send("click " + nameA, "click Invite");
            Thread.Sleep(3000);
            Assert.Contains("label \"You have been invited to play online by " + nameB + ".", a.Show());
            b.Send("click Cancel");
            Thread.Sleep(2500);
            Assert.Contains("label \"Invitation cancelled from " + nameB + "\"", a.Show());

            using (WebClient stranger = new WebClient())
            {
                string id = stranger.DownloadString(room + "blab.php?blab_name=available").Split('\n')[7].Replace("ajx_user=parseInt('", "").Replace("');", "");
                stranger.UploadValues(room + "aroom.php", new NameValueCollection { { "ajx_user", id }, { "ajx_name", "available#Stranger" }, { "ajx_last", "0" }, { "ajx_line", "002 Chess invitation to " + nameA } });
            }
            Thread.Sleep(2500);
            Assert.Contains("label \"Stranger sent you an invitation from a different game version.", a.Show());

            b.Send("click Invite");
            Thread.Sleep(3000);
            a.Send("click No");
            Thread.Sleep(2500);
            Assert.Contains("label \"" + nameA + " did not accept your invitation.\"", b.Show());

            a.Send("click Logout");
            Thread.Sleep(2500);
            Assert.DoesNotContain(nameA, b.Show());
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
            b.Send("click " + a.Name(), "click Invite");
            Thread.Sleep(3000);
            a.Send("click Yes");
            Thread.Sleep(4000);
            string[] moves = { "h2 h4", "g7 g5", "h4 g5", "h7 h6", "g5 h6", "f8 g7", "h6 g7", "g8 f6", "g7 h8" };
            for (int i = 0; i < moves.Length; i++)
            {
                (i % 2 == 0 ? b : a).Send("tap " + moves[i].Split(' ')[0], "tap " + moves[i].Split(' ')[1]);
                Thread.Sleep(2500);
            }
            Assert.Contains("[Promote Pawn] button \"Queen\"", b.Show());
            b.Send("click Queen");
            Thread.Sleep(3000);
            string showA = a.Show(), showB = b.Show();
            Assert.Contains("camera: turned 180 degrees", showA);
            Assert.Equal("rnbqk..Q/pppppp../.....n../......../......../......../PPPPPPP./RNBQKBNR", Game.Board(showA));
            Assert.Equal(Game.Board(showA), Game.Board(showB));

            a.Send("click Chat", "type hello from A", "click Send");
            Thread.Sleep(2500);
            b.Send("click Chat", "type hi from B", "click Send");
            Thread.Sleep(2500);
            Assert.Matches("\\[Chat\\] label \"\\\\n.{8}: hello from A\\\\n.{8}: hi from B\"", a.Show());

            a.Send("click Surrender", "click Yes");
            Thread.Sleep(2500);
            showB = b.Show();
            Assert.Contains("will win this match.\\n\\nDo you want to continue playing?\"", showB);
            b.Send("click No");
            Assert.Matches("label \"PC\\w+ is the winner.", b.Show());
            b.Send("click No");
            Thread.Sleep(500);
            Assert.Contains("screen: Settings", b.Show());
            server.Kill();
        }
    }
}
