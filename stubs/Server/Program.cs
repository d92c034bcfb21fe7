// Stand-in for the game's score service (the Scoreboard table) and for Facebook's picture host:
// a plain HttpListener server on 127.0.0.1 that keeps each player's best score in memory and
// answers every picture with a blank 100 x 100 JPEG (picture.jpg beside it).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Web;

public sealed class StandInServer
{
    private sealed class Row
    {
        public string FbId, FirstName, LastName;
        public int Score;
        public long Reached;
    }

    private readonly Dictionary<string, Row> _rows = new Dictionary<string, Row>();
    private readonly HttpListener _listener = new HttpListener();
    private long _clock;

    public static void Main(string[] args)
    {
        var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        new StandInServer().Start(port);
        Console.WriteLine("Stand-in server on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public StandInServer Start(int port)
    {
        _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        _listener.Start();
        new Thread(() =>
        {
            while (_listener.IsListening)
            {
                try { Handle(_listener.GetContext()); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
            }
        }) { IsBackground = true }.Start();
        return this;
    }

    public void Stop()
    {
        _listener.Close();
    }

    private void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        var response = context.Response;
        var path = request.Url.AbsolutePath;
        byte[] body;
        if (path == "/tables/Scoreboard" && request.HttpMethod == "POST")
            body = JsonSerializer.SerializeToUtf8Bytes(new { score = Save(HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd())) });
        else if (path == "/tables/Scoreboard")
            body = JsonSerializer.SerializeToUtf8Bytes(Board(request.QueryString));
        else if (path.EndsWith("/picture"))
        {
            body = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "picture.jpg"));
            response.ContentType = "image/jpeg";
        }
        else
        {
            response.StatusCode = 404;
            body = new byte[0];
        }
        response.OutputStream.Write(body, 0, body.Length);
        response.Close();
    }

    /// <summary>Keeps the higher of the stored and the sent score for FbId, and answers the best.</summary>
    private int Save(NameValueCollection form)
    {
        var fbId = form["FbId"] ?? string.Empty;
        var score = int.Parse(form["Score"] ?? "0");
        Row row;
        if (!_rows.TryGetValue(fbId, out row))
            _rows[fbId] = row = new Row { FbId = fbId, Score = int.MinValue };
        row.FirstName = form["FirstName"];
        row.LastName = form["LastName"];
        if (score > row.Score)
        {
            row.Score = score;
            row.Reached = ++_clock;
        }
        return row.Score;
    }

    /// <summary>
    /// Everyone ranked by score, earlier first on a tie, with the caller's row named "You": its
    /// stored row, or else a row for the sent score. The global board (no accessToken) answers up
    /// to size rows around the caller; the friends board answers all rows, since the stand-in has
    /// no social graph and counts every player as a friend. Both come with the top three.
    /// </summary>
    private object Board(NameValueCollection query)
    {
        var fbId = query["fbId"] ?? string.Empty;
        Row caller;
        if (fbId == string.Empty || !_rows.TryGetValue(fbId, out caller))
            caller = new Row { FbId = fbId, Score = int.Parse(query["score"] ?? "0"), Reached = long.MaxValue };
        var order = _rows.Values.Where(r => r != caller).Append(caller)
            .OrderByDescending(r => r.Score).ThenBy(r => r.Reached).ToList();
        var ranked = order.Select((r, i) => new
            {
                Pos = i + 1,
                r.FbId,
                FirstName = r == caller ? "You" : r.FirstName,
                LastName = r == caller ? string.Empty : r.LastName,
                r.Score
            }).ToList();
        var rows = ranked;
        if (query["accessToken"] == null)
        {
            var size = int.Parse(query["size"] ?? "15");
            var first = Math.Min(order.IndexOf(caller) - size / 2, ranked.Count - size);
            rows = ranked.Skip(Math.Max(0, first)).Take(size).ToList();
        }
        return new { HighScores = rows, Podium = ranked.Take(3).ToList() };
    }
}
