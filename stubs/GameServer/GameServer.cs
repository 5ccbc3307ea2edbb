// Stand-in for the game's server (leaderboard) and the licence server: in-memory, HTTP on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServerStandIn
{
    /// <summary>
    /// Serves POST /users/update_user, /users/get_user, /users/toplist and /games/auth on
    /// http://127.0.0.1:PORT/ with form bodies and JSON replies; anything else is 404.
    /// </summary>
    public class GameServer
    {
        private class Player
        {
            public string DeviceId;
            public string Name;
            public int TopScore;
        }

        private readonly HttpListener m_listener = new HttpListener();
        private readonly List<Player> m_players = new List<Player>();
        private readonly object m_lock = new object();
        private Thread m_thread;

        public GameServer(int port)
        {
            Port = port;
            m_listener.Prefixes.Add(Url + "/");
        }

        public int Port { get; }

        /// <summary>The base URL, without a trailing slash.</summary>
        public string Url
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        public void Start()
        {
            m_listener.Start();
            m_thread = new Thread(Serve) { IsBackground = true };
            m_thread.Start();
        }

        public void Stop()
        {
            m_listener.Close();
            m_thread?.Join();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return; // listener closed
                }
                int status = 200;
                string reply;
                try
                {
                    lock (m_lock)
                    {
                        reply = Handle(ctx.Request, ref status);
                    }
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
                {
                    status = 400;
                    reply = "{\"code\":-2}";
                }
                byte[] body = Encoding.UTF8.GetBytes(reply);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        private string Handle(HttpListenerRequest req, ref int status)
        {
            string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            string route = req.HttpMethod == "POST" ? req.Url.AbsolutePath : "";
            switch (route)
            {
                case "/users/update_user":
                    return UpdateUser(form["device_id"], form["user_name"], int.Parse(form["top_score"]));
                case "/users/get_user":
                    return GetUser(form["device_id"]);
                case "/users/toplist":
                    return TopList(int.Parse(form["player_count"]));
                case "/games/auth":
                    return "{\"code\":-1}"; // the licence stand-in always refuses
                default:
                    status = 404;
                    return "{\"code\":404}";
            }
        }

        private string UpdateUser(string deviceId, string name, int score)
        {
            ArgumentNullException.ThrowIfNull(deviceId);
            Player p = m_players.Find(x => x.DeviceId == deviceId);
            if (p == null)
            {
                p = new Player { DeviceId = deviceId, TopScore = score };
                m_players.Add(p);
            }
            p.Name = name;
            p.TopScore = Math.Max(p.TopScore, score);
            return "{\"code\":0}";
        }

        private string GetUser(string deviceId)
        {
            Player p = m_players.Find(x => x.DeviceId == deviceId);
            if (p == null)
            {
                return "[{}]";
            }
            int rank = 1 + m_players.Count(x => x.TopScore > p.TopScore);
            var row = new { user_name = p.Name, rank = rank, top_score = p.TopScore };
            return JsonSerializer.Serialize(new[] { row });
        }

        private string TopList(int count)
        {
            var rows = m_players.OrderByDescending(x => x.TopScore).Take(Math.Max(count, 0))
                .Select(x => new { user_name = x.Name, top_score = x.TopScore }).ToArray();
            return JsonSerializer.Serialize(new[] { rows });
        }
    }

    public static class Program
    {
        /// <summary>Starts the server on the port given as the first argument (default 8080) until killed.</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            GameServer server = new GameServer(port);
            server.Start();
            Console.WriteLine("listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
