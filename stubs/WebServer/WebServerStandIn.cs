// Stand-in for the game's web server (login.php, addUser.php, verifyUser.php, userExists.php,
// getUserStats.php, display.php, addLevel.php, addScore.php, addNews.php under /login/): plain HTTP
// on 127.0.0.1 through HttpListener. Requests are url-encoded forms (display.php is a GET); replies
// are plain text split by ';' on the client, always status 200 for a known page. Users, levels,
// scores and news live in one JSON file (webserver.json) in the data folder, read at start and
// written after every change. The verification code the real service mails is printed instead.
// A page is found by its file name, so ServerData's root paths (/addScore.php) reach it too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace WebServer
{
    public class WebServerStandIn
    {
        public const string StoreFileName = "webserver.json";
        // GameStats' logged-out player id and SaveData's default player name.
        const string GuestId = "0";
        const string GuestName = "Every One";
        // Tokens the client's parsers switch on; a user named like one would break them.
        static readonly string[] Markers = { "level", "username", "avatarId", "money", "profileTime", "solved", "created" };

        HttpListener listener;
        Thread loop;
        Store store;

        public int Port { get; private set; }
        public string DataFile { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port + "/login/"; } }

        /// <summary>Loads the store in folder and listens on port (0: a free one); returns the port bound.</summary>
        public int Start(int port, string folder)
        {
            Directory.CreateDirectory(folder);
            DataFile = Path.Combine(Path.GetFullPath(folder), StoreFileName);
            store = File.Exists(DataFile) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(DataFile)) : new Store();
            for (int attempt = 0; ; attempt++)
            {
                Port = port != 0 ? port : FreePort();
                listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
                try { listener.Start(); break; }
                catch (HttpListenerException) when (port == 0 && attempt < 10) { listener.Close(); }
            }
            loop = new Thread(Serve) { IsBackground = true, Name = "WebServerStandIn" };
            loop.Start();
            return Port;
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            // A GetContext waiting when the listener closes is not always woken (seen on Linux); the
            // loop is a background thread, so it is left to end with the process.
            loop.Join(TimeSpan.FromSeconds(2));
            listener = null;
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Serve()
        {
            HttpListener open = listener;
            while (true)
            {
                HttpListenerContext context;
                try { context = open.GetContext(); }
                catch (Exception) { if (open.IsListening) continue; return; }
                try { Handle(context); }
                catch (Exception e) { Console.WriteLine("[server] error: " + e.Message); }
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            Dictionary<string, string> form = ReadForm(request.Url.Query.TrimStart('?'));
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                foreach (KeyValuePair<string, string> field in ReadForm(reader.ReadToEnd())) form[field.Key] = field.Value;
            }
            string path = request.Url.AbsolutePath;
            string reply;
            lock (store) reply = Answer(path.Substring(path.LastIndexOf('/') + 1), form);
            Log(request.HttpMethod + " " + path, form, reply);

            HttpListenerResponse response = context.Response;
            if (reply == null) { response.StatusCode = 404; reply = "no such page"; }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        static Dictionary<string, string> ReadForm(string text)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        // One line a request; passwords hidden, long values (level XML) cut.
        static void Log(string request, Dictionary<string, string> form, string reply)
        {
            StringBuilder line = new StringBuilder("[server] " + request);
            foreach (KeyValuePair<string, string> field in form)
            {
                line.Append(" " + field.Key + "=" + (field.Key == "password" ? "***" : Cut(field.Value)));
            }
            line.Append(reply == null ? " -> 404" : " -> \"" + Cut(reply) + "\"");
            Console.WriteLine(line.ToString().Replace("\n", " ").Replace("\r", ""));
        }

        static string Cut(string text) { return text.Length > 60 ? text.Substring(0, 57) + "..." : text; }

        // The reply text for a page, null for an unknown page.
        string Answer(string page, Dictionary<string, string> form)
        {
            switch (page)
            {
                // A name is taken once its account is verified; an unverified one may register again.
                case "userExists.php": return FindUser(Field(form, "username"))?.Confirmed == true ? "1" : "";
                case "addUser.php": return AddUser(form);
                case "verifyUser.php": return VerifyUser(form);
                case "login.php": return Login(form);
                case "getUserStats.php": return UserStats(Field(form, "userId").Trim());
                case "display.php": return Display();
                case "addLevel.php": return AddLevel(form);
                case "addScore.php": return AddScore(form);
                case "addNews.php":
                    store.News.Add(new News { Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm"), Text = Field(form, "news") });
                    Save();
                    return "";
                default: return null;
            }
        }

        string AddUser(Dictionary<string, string> form)
        {
            string name = Field(form, "username");
            string id = Field(form, "id").Trim();
            // Registering again replaces an account that was never verified, with a new code.
            User unverified = FindUser(name);
            if (unverified != null && !unverified.Confirmed) store.Users.Remove(unverified);
            if (name == "" || name.Contains(';') || Markers.Contains(name) || id == "" || id == GuestId || id.Contains(';')
                || FindUser(name) != null || store.Users.Any(u => u.Id == id))
            {
                return "0";
            }
            User user = new User
            {
                Id = id, Name = name, PasswordHash = Hash(Field(form, "password")), Mail = Field(form, "mail"),
                AvatarId = Number(form, "avatarId"), Since = DateTime.Now.ToString("yyyy-MM-dd"),
                Code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString(),
            };
            store.Users.Add(user);
            Save();
            Console.WriteLine("[server] verification code for " + name + ": " + user.Code);
            return "user created";
        }

        string VerifyUser(Dictionary<string, string> form)
        {
            User user = FindUser(Field(form, "username"));
            if (user == null || user.Code != Field(form, "verificationCode").Trim()) return "0";
            user.Confirmed = true;
            Save();
            return "verified";
        }

        // The user id, or an empty body: the client takes any text as the id of a logged-in user.
        string Login(Dictionary<string, string> form)
        {
            User user = FindUser(Field(form, "username"));
            if (user == null || !user.Confirmed || user.PasswordHash != Hash(Field(form, "password"))) return "";
            return user.Id;
        }

        // username;N;avatarId;N;money;N;profileTime;D;solved;ID...;created;ID;NAME;EARNED...
        string UserStats(string id)
        {
            User user = store.Users.FirstOrDefault(u => u.Id == id);
            if (id == GuestId) user = new User { Id = GuestId, Name = GuestName, Since = "" };
            if (user == null) return "username;";
            List<string> tokens = new List<string> { "username", user.Name, "avatarId", user.AvatarId.ToString(), "money", user.Money.ToString(), "profileTime", user.Since, "solved" };
            tokens.AddRange(user.Solved);
            tokens.Add("created");
            foreach (Level level in store.Levels.Where(l => l.CreatorId == id))
            {
                tokens.AddRange(new[] { level.Id, level.Name, level.Earned.ToString() });
            }
            return string.Join(";", tokens);
        }

        // Per level: level;uniqueID;name;score;XML;creatorId;price;points;creatorName, then its
        // highscore as steps;name pairs, fewest steps first.
        string Display()
        {
            List<string> tokens = new List<string>();
            foreach (Level level in store.Levels)
            {
                tokens.AddRange(new[] { "level", level.Id, level.Name, level.Score.ToString(), level.Xml, level.CreatorId, level.Price.ToString(), level.Points.ToString(), level.CreatorName });
                foreach (Score score in level.Scores.OrderBy(s => s.Steps))
                {
                    tokens.AddRange(new[] { score.Steps.ToString(), score.Name });
                }
            }
            return string.Join(";", tokens);
        }

        string AddLevel(Dictionary<string, string> form)
        {
            string id = Clean(Field(form, "uniqueID"));
            string creatorId = Clean(Field(form, "creatorId"));
            if (id == "") return "no uniqueID";
            Level level = store.Levels.FirstOrDefault(l => l.Id == id);
            if (level != null && level.CreatorId != creatorId) return "a level with this id exists";
            if (level == null)
            {
                level = new Level { Id = id };
                store.Levels.Add(level);
            }
            level.Name = Clean(Field(form, "name"));
            level.Score = Number(form, "score");
            level.Xml = Field(form, "level");
            level.CreatorId = creatorId;
            level.Price = Number(form, "price");
            level.Points = Number(form, "points");
            level.CreatorName = Clean(Field(form, "creatorName"));
            if (level.CreatorName == "") level.CreatorName = NameOf(creatorId) ?? "";
            Save();
            return "level saved";
        }

        string AddScore(Dictionary<string, string> form)
        {
            Level level = store.Levels.FirstOrDefault(l => l.Id == Clean(Field(form, "uniqueID")));
            string playerId = Clean(Field(form, "playerId"));
            string name = NameOf(playerId);
            if (level == null) return "unknown level";
            if (name == null) return "unknown player";
            int steps = Number(form, "points");
            level.Scores.Add(new Score { Steps = steps, Name = name, PlayerId = playerId });
            User user = store.Users.FirstOrDefault(u => u.Id == playerId);
            if (user != null && !user.Solved.Contains(level.Id)) user.Solved.Add(level.Id);
            Save();
            int place = level.Scores.Count(s => s.Steps < steps) + 1;
            return "Score saved: " + steps + " steps, place " + place + " of " + level.Scores.Count;
        }

        User FindUser(string name) { return store.Users.FirstOrDefault(u => u.Name == name); }

        string NameOf(string id) { return id == GuestId ? GuestName : store.Users.FirstOrDefault(u => u.Id == id)?.Name; }

        static string Field(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : "";
        }

        static int Number(Dictionary<string, string> form, string key)
        {
            int value;
            int.TryParse(Field(form, key).Trim(), out value);
            return value;
        }

        // Names and ids go into ';'-split replies: no ';', no outer spaces.
        static string Clean(string text) { return text.Replace(";", "").Trim(); }

        static string Hash(string password) { return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password))); }

        void Save()
        {
            string temp = DataFile + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            File.Move(temp, DataFile, true);
        }

        // The store file's records.
        public class Store
        {
            public List<User> Users { get; set; } = new List<User>();
            public List<Level> Levels { get; set; } = new List<Level>();
            public List<News> News { get; set; } = new List<News>();
        }

        public class User
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string PasswordHash { get; set; }
            public string Mail { get; set; }
            public int AvatarId { get; set; }
            public int Money { get; set; }
            public string Since { get; set; }
            public bool Confirmed { get; set; }
            public string Code { get; set; }
            public List<string> Solved { get; set; } = new List<string>();
        }

        public class Level
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public int Score { get; set; }
            public string Xml { get; set; }
            public string CreatorId { get; set; }
            public string CreatorName { get; set; }
            public int Price { get; set; }
            public int Points { get; set; }
            public int Earned { get; set; }
            public List<Score> Scores { get; set; } = new List<Score>();
        }

        public class Score
        {
            public int Steps { get; set; }
            public string Name { get; set; }
            public string PlayerId { get; set; }
        }

        public class News
        {
            public string Date { get; set; }
            public string Text { get; set; }
        }
    }
}
