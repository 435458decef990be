// Stand-in for the chat room server that GUIQuabetix and GUINavegation talk to: it keeps the users
// present and the lines they post, written from what the clients send and parse. Bound to
// 127.0.0.1 on the port given (default 8080).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

/// <summary>
/// Answers one HTTP request at a time, under a lock on the user table, and picks the reply by the
/// last path segment: blab.php registers a user and returns a page holding its id, aroom.php
/// updates the poster's name, adds any posted line and returns the line count, the lines newer than
/// ajx_last and the users, and logout.php removes a user.
/// </summary>
public static class ChatRoom
{
    private class Line
    {
        public int Id;
        public string Sender, Text;
    }

    // Each user's "status#name", by id. Id 1 is the test account the clients probe with, so users start at 2.
    private static readonly SortedDictionary<int, string> users = new SortedDictionary<int, string>();
    private static readonly List<Line> lines = new List<Line>();
    private static int nextUser = 2;

    public static void Main(string[] args)
    {
        string prefix = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8080") + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine("chat room at " + prefix);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string answer;
            lock (users)
                answer = Answer(context.Request);
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    private static string Answer(HttpListenerRequest request)
    {
        string page = request.Url.AbsolutePath.Substring(request.Url.AbsolutePath.LastIndexOf('/') + 1);
        Dictionary<string, string> query = Fields(request.Url.Query.TrimStart('?'));
        switch (page)
        {
            case "blab.php":
                // The user's "status#name"; each post sends it again.
                int id = nextUser++;
                users[id] = query.TryGetValue("blab_name", out string name) ? name : string.Empty;
                return string.Join("\n", "<html><head><script type='text/javascript'>", "var ajx_zone=0;", "var ajx_last=" + lines.Count + ";",
                    "var ajx_name='" + users[id] + "';", "var ajx_line='';", "var ajx_lclr=0;", "var ajx_user=0;",
                    "ajx_user=parseInt('" + id + "');", "</script></head>", "<body></body></html>");
            case "aroom.php":
                Dictionary<string, string> form = Fields(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
                int.TryParse(Get(form, "ajx_user"), out int user);
                if (users.ContainsKey(user))
                    users[user] = Get(form, "ajx_name");
                if (form.ContainsKey("ajx_line"))
                    lines.Add(new Line { Id = lines.Count + 1, Sender = Get(form, "ajx_name"), Text = form["ajx_line"] });
                int.TryParse(Get(form, "ajx_last"), out int last);
                return lines.Count + "^" + string.Concat(lines.Where(l => l.Id > last).Select(l => l.Id + "*" + l.Sender + "*" + l.Text + "|"))
                    + "^" + string.Concat(users.Select(u => u.Value + "*" + u.Key + "|"));
            case "logout.php":
                if (int.TryParse(Get(query, "name"), out int leaving))
                    users.Remove(leaving);
                return "ok";
            default:
                return string.Empty;
        }
    }

    private static string Get(Dictionary<string, string> fields, string key) => fields.TryGetValue(key, out string value) ? value : string.Empty;

    // The fields of a query or of a form post, name=value joined by '&'.
    private static Dictionary<string, string> Fields(string text)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = pair.Split(new[] { '=' }, 2);
            fields[Decode(parts[0])] = parts.Length > 1 ? Decode(parts[1]) : string.Empty;
        }
        return fields;
    }

    private static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
}
