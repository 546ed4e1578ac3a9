// Stand-in for the game's backend server: an HttpListener on 127.0.0.1 that answers what the client
// calls: the URL list, login, initial data, definitions, command batches and single commands, the
// social GETs and the payment messages. It keeps in memory what clients send, so every list read
// back is built from what was sent before. Every answer carries Time and an Error object. Billing
// is not rebuilt: payment verification refuses every receipt.
// Run: GameServer <port> [definitions folder, default Resources/Definitions]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

/// <summary>
/// All game state lives in the lists below and dies with the process. Requests are served on
/// thread-pool tasks, but Route and every handler it reaches run inside one lock, so no two
/// requests ever change state at once. Start must be called after construction, and Dispose closes
/// the listener, which ends the accept loop.
/// </summary>
public sealed class GameServer : IDisposable
{
    /// <summary>Error codes of the answers; 2 makes the client drop its login token, 20000 is "already friends or asked".</summary>
    public const long TokenExpired = 2, NotAuthenticated = 401, NotFound = 404, AlreadyExists = 20000;

    /// <summary>
    /// Id starts at 1000001. Identity is "type:identity", or null for a player made by a "New"
    /// login. LoginToken lasts across sessions, while AuthToken is replaced at each login. GuildId
    /// 0 means no guild. Requests holds incoming friend requests, keyed by the sender's id. Pushes
    /// queues refresh commands until the next batch answer.
    /// </summary>
    private sealed class Player
    {
        public int Id, LastCollectionId, GuildId;
        public string Name, Identity, LoginToken, AuthToken;
        public readonly List<JObject> Commands = new List<JObject>();
        public readonly List<string> Pushes = new List<string>();
        public readonly Dictionary<int, Friend> Friends = new Dictionary<int, Friend>();
        public readonly Dictionary<int, Friend> Requests = new Dictionary<int, Friend>();
        public readonly List<JObject> Mails = new List<JObject>();
        public readonly List<JObject> Payments = new List<JObject>();
    }

    /// <summary>
    /// One record serves both a friendship and a pending request. Seen feeds the "new" flags of the
    /// initial data. SentAt is the request time in Unix seconds. GiftReady is set by the other
    /// side's send_gift and cleared by a claim. GiftSentAt is when this player last sent a gift.
    /// </summary>
    private sealed class Friend
    {
        public bool Seen, GiftReady;
        public long SentAt;
        public DateTime GiftSentAt;
    }

    /// <summary>
    /// A is the player who created the conversation and B the recipient. Hidden holds the ids of
    /// the players who hid it. LastSeen maps a player id to the Unix seconds up to which that
    /// player has read. Other(id) gives B for A, and A for any other id.
    /// </summary>
    private sealed class Conversation
    {
        public int Id, A, B;
        public long CreatedAt;
        public readonly List<JObject> Mails = new List<JObject>();
        public readonly HashSet<int> Hidden = new HashSet<int>();
        public readonly Dictionary<int, long> LastSeen = new Dictionary<int, long>();
        public int Other(int id) => id == A ? B : A;
    }

    /// <summary>
    /// Members maps a player id to a role. The creator gets 3 and an accepted applicant gets 0, and
    /// any role above 0 counts as a leader in GuildCommand. Quests holds per-guild quest state,
    /// created on first use by Quest.
    /// </summary>
    private sealed class Guild
    {
        public int Id;
        public string Name, Description;
        public JObject Emblem;
        public readonly Dictionary<int, int> Members = new Dictionary<int, int>();
        public readonly List<int> Applications = new List<int>();
        public readonly Dictionary<int, JObject> Quests = new Dictionary<int, JObject>();
    }

    private readonly HttpListener _listener = new HttpListener();
    /// <summary>
    /// Guards every list here and every object inside them; Serve, ReceivedCommands and Pay take
    /// it.
    /// </summary>
    private readonly object _lock = new object();
    private readonly string _definitionsFolder;
    private readonly List<Player> _players = new List<Player>();
    private readonly List<Conversation> _conversations = new List<Conversation>();
    private readonly List<Guild> _guilds = new List<Guild>();
    /// <summary>
    /// Store "create" messages from Payment that wait for Pay to turn them into payments.
    /// </summary>
    private readonly List<JObject> _purchases = new List<JObject>();
    /// <summary>
    /// A single counter gives ids to mails, conversations, guilds and payments, so none of these
    /// share an id. It starts at 1, so an id of 0 never matches. Player ids come from a separate
    /// range.
    /// </summary>
    private int _nextId = 1;

    public GameServer(int port, string definitionsFolder)
    {
        // The same base is written into /urls and the login answer, so clients call back on this
        // host and port. An HttpListener prefix must end in "/".
        BaseUrl = "http://127.0.0.1:" + port;
        _definitionsFolder = definitionsFolder;
        _listener.Prefixes.Add(BaseUrl + "/");
    }

    public string BaseUrl { get; }

    /// <summary>Told one line for each answer: method, path, error code and the commands sent.</summary>
    public Action<string> Log { get; set; }

    public static int Main(string[] args)
    {
        // Defaults to port 5080; a non-numeric port makes int.Parse throw before anything starts.
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        string folder = args.Length > 1 ? args[1] : Path.Combine("Resources", "Definitions");
        using (GameServer server = new GameServer(port, folder))
        {
            ManualResetEventSlim stop = new ManualResetEventSlim();
            // Cancelling the Ctrl+C keeps the process alive long enough for Wait to return and the
            // using block to dispose the listener.
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            server.Log = Console.WriteLine;
            server.Start();
            Console.WriteLine("GameServer: " + server.BaseUrl + "/urls, definitions from " + Path.GetFullPath(folder));
            stop.Wait();
        }
        return 0;
    }

    public void Start()
    {
        // Accepting runs on a background task and Start returns at once. Each context gets its own
        // task, so a slow request does not hold up accepting. Once Dispose closes the listener,
        // GetContextAsync throws and the loop returns.
        _listener.Start();
        Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // Closed.
                    return;
                }
                // Fire and forget: Serve catches its own exceptions and always tries to write an
                // answer.
                _ = Task.Run(() => Serve(context));
            }
        });
    }

    public void Dispose()
    {
        _listener.Close();
    }

    /// <summary>The names of the commands a player sent, batched and single, in the order they came.</summary>
    public List<string> ReceivedCommands(int playerId)
    {
        lock (_lock)
        {
            // Gives an empty list for an unknown player. It returns a new list built under the
            // lock, so later commands do not change it. A resent batch that was skipped adds
            // nothing.
            return Find(playerId)?.Commands.Select(c => (string) c["Command"]).ToList() ?? new List<string>();
        }
    }

    private void Serve(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        JObject answer;
        int status = 200;
        try
        {
            // Only a body whose text starts with "{" is parsed, so an empty GET body becomes an
            // empty object. Malformed JSON that does start with "{" throws and gets a 500.
            string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            JObject body = text.TrimStart().StartsWith("{") ? JObject.Parse(text) : new JObject();
            lock (_lock)
            {
                // The trailing slash is removed, so "/urls/" routes like "/urls". AbsolutePath
                // carries no query string.
                answer = Route(request.HttpMethod, request.Url.AbsolutePath.TrimEnd('/'), body, request.Headers);
                if (answer == null)
                {
                    // A null from Route means no route matched, or an unauthenticated path outside
                    // /api, /initial and /command. Either way the answer is 404.
                    status = 404;
                    answer = Answer(NotFound, "Unknown " + request.HttpMethod + " " + request.Url.AbsolutePath);
                }
                // The code comes from Error.Code, or from the lowercase error.code that Payment
                // writes instead, or else 0. The "$..Command" path finds commands at any depth, so
                // it lists both a single command and every command of a batch.
                Log?.Invoke(request.HttpMethod + " " + request.Url.AbsolutePath + " -> " + (answer["Error"]?["Code"] ?? answer["error"]?["code"] ?? 0)
                    + " " + string.Join(",", body.SelectTokens("$..Command")));
            }
        }
        catch (Exception e)
        {
            // This also catches casts of missing fields inside handlers, for example a body
            // without "Id" sent to /commands. Any state changed before the throw stays changed.
            status = 500;
            answer = Answer(500, e.Message);
        }
        try
        {
            // Answers are written as compact UTF-8 JSON.
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch (HttpListenerException)
        {
            // The client went away; nothing to answer.
        }
    }

    /// <summary>
    /// Order matters here. The routes before the header check (urls, definitions, login, payments,
    /// events, operator mail) need no authentication. Every route after it needs X-AUTH-PID and
    /// X-AUTH-TOKEN to match the player's current AuthToken.
    /// </summary>
    private JObject Route(string method, string path, JObject body, System.Collections.Specialized.NameValueCollection headers)
    {
        if (method == "GET" && path == "/urls")
        {
            JObject answer = Answer();
            // Pairs of client-side name and server path; the dwh_events path ends in a placeholder
            // segment, which the "/events/" prefix route accepts whatever it holds.
            string[,] urls = { { "login", "/login" }, { "api", "/api" }, { "command_processing", "/command" },
                { "command_processing_collection", "/commands" }, { "paymentVerification", "/payments" }, { "dwh_events", "/events/:event_name:" } };
            answer["Data"] = new JObject { ["Urls"] = new JArray(Enumerable.Range(0, urls.GetLength(0))
                .Select(i => new JObject { ["Name"] = urls[i, 0], ["Url"] = BaseUrl + urls[i, 1] })) };
            return answer;
        }
        if (method == "GET" && path == "/definitions")
        {
            return Definitions();
        }
        if (method == "POST" && path == "/login")
        {
            return Login((string) body["LoginType"], (string) body["Identity"]);
        }
        if (method == "POST" && path == "/payments")
        {
            return Payment(body);
        }
        // Events are accepted and thrown away.
        if (method == "POST" && path.StartsWith("/events/"))
        {
            return Answer();
        }
        if (method == "POST" && path == "/operator/mail")
        {
            // The operator's tool: a system mail with a reward for one player.
            Player target = Find((int) body["PlayerId"]);
            if (target == null)
            {
                return Answer(NotFound, "Unknown player");
            }
            target.Mails.Add(new JObject { ["id"] = _nextId++, ["name"] = body["Name"], ["def_id"] = body["DefId"] ?? 0, ["created_at"] = Now(),
                ["reward_id"] = body["RewardId"], ["reward_type"] = body["RewardType"], ["reward_amount"] = body["RewardAmount"] ?? 0,
                ["seen"] = false, ["claimed"] = false });
            Push(target, "app_mail:refresh");
            return Answer();
        }

        // A missing or non-numeric PID becomes 0, which matches no player because player ids start
        // at 1000001.
        Player player = Find(int.TryParse(headers["X-AUTH-PID"], out int pid) ? pid : 0);
        if (player == null || player.AuthToken != headers["X-AUTH-TOKEN"])
        {
            // The "/command" prefix also covers "/commands".
            return path.StartsWith("/api/") || path.StartsWith("/initial/") || path.StartsWith("/command") ? Answer(NotAuthenticated, "Not authenticated") : null;
        }
        if (method == "GET" && path.StartsWith("/initial/"))
        {
            return InitialData(player, path.Substring("/initial/".Length));
        }
        if (method == "POST" && path == "/commands")
        {
            return Batch(player, body);
        }
        if (method == "POST" && path == "/command")
        {
            // The command is recorded before it runs, so ReceivedCommands lists it even when it
            // fails.
            player.Commands.Add(body);
            var (code, message) = Command(player, (string) body["Command"], body["Parameters"] as JObject ?? new JObject());
            return Answer(code, message);
        }
        if (method == "GET" && path.StartsWith("/api/"))
        {
            // Get gives a JObject that is merged whole into the answer (the payments query carries
            // its own Data and Success), or a JArray that goes under "data" with "success". A null
            // gives 404.
            object data = Get(player, path.Substring("/api/".Length));
            if (data == null)
            {
                return null;
            }
            JObject answer = Answer();
            if (data is JObject whole)
            {
                answer.Merge(whole);
            }
            else
            {
                answer["data"] = (JArray) data;
                answer["success"] = true;
            }
            return answer;
        }
        return null;
    }

    /// <summary>
    /// A "login_token" login resumes the player holding that token, or answers code 2 if none does.
    /// Any other type keys the player by "type:identity". For example, guest/"abc" gives
    /// "guest:abc", so a second guest login with "abc" returns the same player. "New" or an empty
    /// identity always makes a fresh player. The first player is 1000001, named "Cat 1000001".
    /// </summary>
    private JObject Login(string type, string identity)
    {
        Player player;
        if (type == "login_token")
        {
            player = _players.Find(p => p.LoginToken == identity);
            if (player == null)
            {
                return Answer(TokenExpired, "Unknown login token");
            }
        }
        else
        {
            string key = type == "New" || string.IsNullOrEmpty(identity) ? null : type + ":" + identity;
            player = key == null ? null : _players.Find(p => p.Identity == key);
            if (player == null)
            {
                player = new Player { Id = 1000000 + _players.Count + 1, Identity = key, LoginToken = Guid.NewGuid().ToString("N") };
                player.Name = "Cat " + player.Id;
                _players.Add(player);
            }
        }
        // A fresh AuthToken on every login makes the headers of any earlier session fail the check
        // in Route.
        player.AuthToken = Guid.NewGuid().ToString("N");
        // A new session numbers its command collections from 1 again.
        player.LastCollectionId = 0;
        JObject answer = Answer();
        answer["Data"] = new JObject
        {
            ["PlayerId"] = player.Id.ToString(), ["AuthenticationToken"] = player.AuthToken, ["LoginToken"] = player.LoginToken,
            ["DeviceId"] = type == "guest" ? identity : "", ["SupportUrl"] = "",
            ["InitialDataUrls"] = new JArray { new JArray(BaseUrl + "/initial/profile", BaseUrl + "/initial/social") }
        };
        return answer;
    }

    /// <summary>What the server holds for the player: the profile, and the social flags and payments that the game's models load.</summary>
    private JObject InitialData(Player player, string part)
    {
        JArray data = new JArray();
        if (part == "profile")
        {
            data.Add(new JObject { ["Type"] = "player_profile", ["data"] = new JObject { ["Name"] = player.Name } });
        }
        else if (part == "social")
        {
            // The flags are computed from the stored state at each call, so they reflect every
            // change made since login.
            bool unread = Conversations(player).Any(c => Unread(c, player.Id));
            data.Add(Envelope("friend_list", new JObject { ["NewFriends"] = player.Friends.Values.Any(f => !f.Seen) }));
            data.Add(Envelope("friend_requests", new JObject { ["NewRequests"] = player.Requests.Values.Any(r => !r.Seen) }));
            // This is true when any other player still holds a pending request from this player.
            data.Add(Envelope("sent_requests", new JObject { ["NewRequests"] = _players.Any(p => p.Requests.ContainsKey(player.Id)) }));
            data.Add(Envelope("conversations", new JObject { ["NewMails"] = unread }));
            data.Add(Envelope("app_mails", new JObject { ["NewMails"] = player.Mails.Any(m => !(bool) m["seen"]) }));
            data.Add(Envelope("unclaimed_payments", new JObject { ["Payments"] = new JArray(player.Payments) }));
        }
        else
        {
            // Any part other than profile or social gives null, which answers 404.
            return null;
        }
        JObject answer = Answer();
        answer["Data"] = data;
        return answer;
    }

    /// <summary>Every sheet in the definitions folder, read at each request, under its own name, beside Time and Error.</summary>
    private JObject Definitions()
    {
        // Starts from Time and Error only, since Success is removed.
        JObject sheets = Answer();
        sheets.Remove("Success");
        if (Directory.Exists(_definitionsFolder))
        {
            // Files are read in name order. An object sheet is merged into the top level with
            // JObject.Merge's default settings, so keys of the same name in later files combine
            // with earlier ones. A sheet that is not an object goes under its file name. A missing
            // folder gives just Time and Error.
            foreach (string file in Directory.GetFiles(_definitionsFolder, "*.json").OrderBy(f => f))
            {
                JToken sheet = JToken.Parse(File.ReadAllText(file));
                if (sheet is JObject fields)
                {
                    sheets.Merge(fields);
                }
                else
                {
                    sheets[Path.GetFileNameWithoutExtension(file)] = sheet;
                }
            }
        }
        return sheets;
    }

    /// <summary>A collection arriving again (a resend) is answered but not applied twice. Pushes go out with the answer.</summary>
    private JObject Batch(Player player, JObject body)
    {
        // A missing Id throws and answers 500.
        int id = (int) body["Id"];
        // Collection ids must rise within a session. For example, after batch 3, a second batch 3
        // is answered Done but not applied or recorded, while a batch 5 is applied and raises the
        // mark to 5. Gaps are allowed.
        if (id > player.LastCollectionId)
        {
            player.LastCollectionId = id;
            foreach (JObject command in body["Commands"] ?? new JArray())
            {
                player.Commands.Add(command);
                JObject parameters = command["Parameters"] as JObject ?? new JObject();
                // Only these four commands change server state. Any other batched command is only
                // recorded.
                switch ((string) command["Command"])
                {
                    case "friends:claim_gift":
                        if (player.Friends.TryGetValue((int) parameters["FriendId"], out Friend friend))
                        {
                            friend.GiftReady = false;
                        }
                        break;
                    case "mails:claim":
                        player.Mails.Where(m => (int) m["id"] == (int) parameters["MailId"]).ToList().ForEach(m => m["claimed"] = true);
                        break;
                    case "payments:claim":
                        player.Payments.RemoveAll(p => (int) p["Id"] == (int) parameters["PaymentId"]);
                        break;
                    case "player:change_name":
                        player.Name = (string) parameters["NewName"];
                        break;
                }
            }
        }
        // Queued pushes go out as commands even on a resend. Clearing them afterwards means each
        // push is delivered once.
        JObject answer = Answer();
        answer["Data"] = new JObject
        {
            ["Id"] = id, ["Done"] = true,
            ["Commands"] = new JArray(player.Pushes.Select(p => new JObject { ["Command"] = p }))
        };
        player.Pushes.Clear();
        return answer;
    }

    private (long, string) Command(Player player, string name, JObject parameters)
    {
        // A missing FriendId becomes 0, so other is null.
        int friendId = (int?) parameters["FriendId"] ?? 0;
        Player other = Find(friendId);
        switch (name)
        {
            case "friends:send_request":
                if (other == null || other == player)
                {
                    return (NotFound, "Unknown player");
                }
                // The check covers existing friends and a request from this player that is still
                // pending at the other side.
                if (player.Friends.ContainsKey(friendId) || other.Requests.ContainsKey(player.Id))
                {
                    return (AlreadyExists, "Already friends or asked");
                }
                // The request is stored on the recipient, keyed by the sender.
                other.Requests[player.Id] = new Friend { SentAt = Now() };
                Push(other, "friends:refresh_requests");
                return (0, "");
            case "friends:accept_request":
            case "friends:reject_request":
                if (!player.Requests.Remove(friendId))
                {
                    return (NotFound, "No such request");
                }
                // Accepting adds the friendship on both sides. The accepter's side is already
                // seen, while the sender's side stays unseen, so it shows as a new friend there.
                // Rejecting only removes the request.
                if (name == "friends:accept_request" && other != null)
                {
                    player.Friends[friendId] = new Friend { Seen = true };
                    other.Friends[player.Id] = new Friend();
                    Push(other, "friends:refresh");
                }
                return (0, "");
            case "friends:mark_request_as_seen":
                return Mark(player.Requests, friendId, f => f.Seen = true);
            case "friends:mark_friend_as_seen":
                return Mark(player.Friends, friendId, f => f.Seen = true);
            case "friends:remove_friend":
                if (!player.Friends.Remove(friendId))
                {
                    return (NotFound, "Not a friend");
                }
                // The friendship is removed on both sides; Push ignores a null player.
                other?.Friends.Remove(player.Id);
                Push(other, "friends:refresh");
                return (0, "");
            case "friends:send_gift":
                if (!player.Friends.ContainsKey(friendId) || other == null)
                {
                    return (NotFound, "Not a friend");
                }
                player.Friends[friendId].GiftSentAt = DateTime.UtcNow;
                // Sets the gift flag on the receiver's record of this friendship, which
                // accept_request creates on both sides.
                other.Friends[player.Id].GiftReady = true;
                Push(other, "friends:refresh");
                return (0, "");
            case "conversation:create":
                Player recipient = Find((int) parameters["RecipientId"]);
                if (recipient == null || recipient == player)
                {
                    return (NotFound, "Unknown recipient");
                }
                // The first mail is written right away, so every stored conversation holds at
                // least one mail.
                Conversation created = new Conversation { Id = _nextId++, A = player.Id, B = recipient.Id, CreatedAt = Now() };
                _conversations.Add(created);
                return Write(player, created, (string) parameters["Body"]);
            case "conversation:reply":
            case "conversation:hide":
            case "conversation:update_last_seen":
                // Only a conversation the player takes part in can be found.
                Conversation conversation = Conversations(player).FirstOrDefault(c => c.Id == (int) parameters["ConversationId"]);
                if (conversation == null)
                {
                    return (NotFound, "No such conversation");
                }
                if (name == "conversation:reply")
                {
                    return Write(player, conversation, (string) parameters["Body"]);
                }
                if (name == "conversation:hide")
                {
                    conversation.Hidden.Add(player.Id);
                }
                else
                {
                    // LastSentAt is stored as the point up to which this player has read; Unread
                    // compares mail times against it.
                    conversation.LastSeen[player.Id] = (long) parameters["LastSentAt"];
                }
                return (0, "");
            case "mails:seen":
            case "mails:delete":
                JObject mail = player.Mails.FirstOrDefault(m => (int) m["id"] == (int) parameters["MailId"]);
                if (mail == null)
                {
                    return (NotFound, "No such mail");
                }
                if (name == "mails:seen")
                {
                    mail["seen"] = true;
                }
                else
                {
                    player.Mails.Remove(mail);
                }
                return (0, "");
            case "guild:create":
                // The creator becomes a member with role 3, which counts as a leader.
                Guild guild = new Guild { Id = _nextId++, Name = (string) parameters["Name"], Description = (string) parameters["Description"],
                    Emblem = new JObject { ["background_id"] = parameters["EmblemBackgroundId"], ["symbol_id"] = parameters["EmblemSymbolId"], ["border_id"] = parameters["EmblemBorderId"] } };
                guild.Members[player.Id] = 3;
                _guilds.Add(guild);
                player.GuildId = guild.Id;
                return (0, "");
            default:
                // Other "guild:" commands go to GuildCommand. Any other unknown command answers
                // success and changes nothing.
                return name.StartsWith("guild:") ? GuildCommand(player, name, parameters) : (0, "");
        }
    }

    private (long, string) GuildCommand(Player player, string name, JObject parameters)
    {
        // Uses the GuildId parameter if present, otherwise the player's own guild. Without a guild
        // the id is 0, which matches none.
        Guild guild = _guilds.Find(g => g.Id == ((int?) parameters["GuildId"] ?? player.GuildId));
        if (guild == null)
        {
            return (NotFound, "No such guild");
        }
        // The target player comes from PlayerId, or else MemberId, or else 0.
        int playerId = (int?) parameters["PlayerId"] ?? (int?) parameters["MemberId"] ?? 0;
        int questId = (int?) parameters["QuestId"] ?? 0;
        // A leader is a member whose role is above 0.
        bool leads = guild.Members.TryGetValue(player.Id, out int role) && role > 0;
        switch (name)
        {
            case "guild:send_application":
                if (guild.Members.ContainsKey(player.Id) || guild.Applications.Contains(player.Id))
                {
                    return (AlreadyExists, "Already a member or applied");
                }
                guild.Applications.Add(player.Id);
                return (0, "");
            case "guild:accept_application":
            case "guild:reject_application":
                // A non-leader gets the same NotFound answer as a missing application.
                if (!leads || !guild.Applications.Remove(playerId))
                {
                    return (NotFound, "No such application");
                }
                if (name == "guild:accept_application")
                {
                    guild.Members[playerId] = 0;
                    Find(playerId).GuildId = guild.Id;
                }
                return (0, "");
            case "guild:update":
                if (!leads)
                {
                    return (NotFound, "Not a leader");
                }
                guild.Name = (string) parameters["Name"];
                guild.Description = (string) parameters["Description"];
                return (0, "");
            case "guild:leave":
            case "guild:kick_member":
                // Leaving removes the caller. Kicking removes the target and needs a leader.
                int leaving = name == "guild:leave" ? player.Id : playerId;
                if ((name == "guild:kick_member" && !leads) || !guild.Members.Remove(leaving))
                {
                    return (NotFound, "Not a member");
                }
                // GuildId 0 marks the player as guildless.
                Find(leaving).GuildId = 0;
                return (0, "");
            case "guild:start_quest":
            case "guild:lock_quest":
            case "guild:cancel_quest":
                // A quest id not found in the GuildQuests sheet gives null.
                JObject quest = Quest(guild, questId);
                if (quest == null)
                {
                    return (NotFound, "No such quest");
                }
                if (name == "guild:lock_quest")
                {
                    // Each lock_quest flips the lock.
                    quest["Locked"] = !(bool) quest["Locked"];
                }
                else
                {
                    // Starting stores the sent squad, or an empty one if none was sent; cancelling
                    // empties it.
                    quest["Squad"] = name == "guild:start_quest" ? parameters["Squad"] ?? new JArray() : new JArray();
                }
                return (0, "");
            default:
                return (0, "");
        }
    }

    /// <summary>
    /// Exact paths are matched first, then the patterned ones by their '/' parts. guild is the
    /// caller's own guild, or null.
    /// </summary>
    private object Get(Player player, string path)
    {
        string[] parts = path.Split('/');
        Guild guild = _guilds.Find(g => g.Id == player.GuildId);
        switch (path)
        {
            case "v1/friends/my":
                // A friend never sent a gift shows DateTime.MinValue as gift_sent_at.
                return new JArray(player.Friends.Select(f => new JObject { ["gift_sent_at"] = f.Value.GiftSentAt, ["gift_ready"] = f.Value.GiftReady, ["friend"] = Detail(Find(f.Key)) }));
            case "v1/friends/requests":
                return new JArray(player.Requests.Select(r => new JObject { ["friend"] = Detail(Find(r.Key)), ["sent_at"] = r.Value.SentAt }));
            case "v1/friends/recommended":
            case "v1/friend/search":
                // Recommended and search give the same list. It holds every other player who is
                // not a friend and has no pending request in either direction.
                return new JArray(_players.Where(p => p != player && !player.Friends.ContainsKey(p.Id) && !p.Requests.ContainsKey(player.Id)
                    && !player.Requests.ContainsKey(p.Id)).Select(Short));
            case "v1/conversation/recipients":
                return new JArray(player.Friends.Keys.Select(id => Short(Find(id))));
            case "v1/conversations":
                // Hidden conversations are left out. Both times are the newest mail's Unix
                // seconds, which exist because each conversation starts with a mail.
                return new JArray(Conversations(player).Where(c => !c.Hidden.Contains(player.Id)).Select(c => new JObject
                {
                    ["id"] = c.Id, ["name"] = Find(c.Other(player.Id)).Name, ["has_unread_mails"] = Unread(c, player.Id),
                    ["last_mail_at"] = c.Mails.Max(m => (long) m["sent_at_unix"]), ["updated_at"] = c.Mails.Max(m => (long) m["sent_at_unix"]),
                    ["created_at"] = c.CreatedAt, ["sender_icon_id"] = 0
                }));
            case "v1/mailbox":
                // Each mail is cloned so that adding has_unread_mails leaves the stored mail
                // unchanged.
                return new JArray(player.Mails.Select(m => { JObject mail = (JObject) m.DeepClone(); mail["has_unread_mails"] = !(bool) m["seen"]; return mail; }));
            case "v1/query/payments-unclaimed":
                return new JObject { ["Data"] = new JArray(player.Payments), ["Success"] = true };
            case "v1/guild/members":
                return new JArray(guild?.Members.Select(m => new JObject { ["player"] = Detail(Find(m.Key)), ["role"] = m.Value }) ?? Enumerable.Empty<JObject>());
            case "v1/guild/quests":
                // Every quest of the sheet is listed, passing through Quest so its guild state is
                // created. A player without a guild gets an empty list.
                return new JArray(guild == null ? Enumerable.Empty<JObject>() : QuestSheet().Select(q => Quest(guild, (int) q["def_id"])));
            case "v1/guild/search":
                return new JArray(_guilds.Select(g => new JObject { ["id"] = g.Id, ["name"] = g.Name, ["description"] = g.Description, ["level"] = 1,
                    ["members_count"] = g.Members.Count, ["emblem"] = g.Emblem }));
            case "v1/guild/invitations":
                return new JArray();
        }
        // For example, "v1/conversation/17/mails" splits into four parts with "17" as the id.
        // is_for_me is true for mails from the other side. An unknown conversation gives an empty
        // list.
        if (parts.Length == 4 && parts[1] == "conversation" && parts[3] == "mails")
        {
            Conversation conversation = Conversations(player).FirstOrDefault(c => c.Id.ToString() == parts[2]);
            return new JArray(conversation?.Mails.Select(m => new JObject { ["id"] = m["id"], ["body"] = m["body"], ["is_for_me"] = (int) m["from"] != player.Id, ["sent_at"] = m["sent_at"] })
                ?? Enumerable.Empty<JObject>());
        }
        // Applications of any guild can be listed by its id, not only the caller's own guild.
        if (parts.Length == 4 && parts[1] == "guild" && parts[2] == "applications")
        {
            Guild applied = _guilds.Find(g => g.Id.ToString() == parts[3]);
            return new JArray(applied?.Applications.Select(id => new JObject { ["id"] = id, ["name"] = Find(id).Name, ["level"] = 1, ["icon_id"] = 0, ["guild_name"] = "" })
                ?? Enumerable.Empty<JObject>());
        }
        if (parts.Length == 4 && parts[1] == "guild" && parts[2] == "member")
        {
            Player member = Find(int.TryParse(parts[3], out int id) ? id : 0);
            // An unknown or non-numeric id gives null, which answers 404.
            return member == null ? null : new JObject { ["id"] = member.Id, ["name"] = member.Name, ["level"] = 1 };
        }
        return null;
    }

    /// <summary>
    /// The store's create and verify messages. Billing is not rebuilt: it answers unpaid, so a verify
    /// is refused whatever receipt it holds, and only a test's own call to Pay makes a payment.
    /// </summary>
    private JObject Payment(JObject message)
    {
        // No auth headers are checked here; player_id arrives as a string.
        bool known = Find(int.TryParse((string) message["player_id"], out int id) ? id : 0) != null;
        // Only a "create" message from a known player is recorded and answered with status true.
        // Every other message, including every verify, is answered with NotFound.
        bool created = known && (string) message["message_type"] == "create";
        if (created)
        {
            _purchases.Add(message);
        }
        string error = created ? "" : known ? "Receipt refused" : "Unknown player";
        JObject answer = Answer(created ? 0 : NotFound, error);
        answer["status"] = created;
        answer["error"] = new JObject { ["message"] = error, ["code"] = created ? 0 : NotFound };
        // The capitalised Error is dropped so only the lowercase error object remains; Success and
        // Time stay.
        answer.Remove("Error");
        return answer;
    }

    /// <summary>For tests only, no route reaches it: the store paid the player's last created purchase of that product, which becomes an unclaimed payment.</summary>
    public void Pay(int playerId, string storeId)
    {
        lock (_lock)
        {
            // Last throws if no matching create is waiting. Removing the purchase means each
            // create can be paid only once.
            JObject created = _purchases.Last(p => (string) p["player_id"] == playerId.ToString() && (string) p["store_id"] == storeId);
            _purchases.Remove(created);
            Player player = Find(playerId);
            // The payment id comes from the shared counter, and ReferenceId is copied from the
            // create message. The push reaches the player with the next batch answer.
            player.Payments.Add(new JObject { ["Id"] = _nextId++, ["ReferenceId"] = created["reference_id"] });
            Push(player, "payments:refresh");
        }
    }

    /// <summary>
    /// Rereads every definition file on each call, so quest changes on disk apply without a
    /// restart.
    /// </summary>
    private IEnumerable<JToken> QuestSheet() => Definitions()["GuildQuests"] ?? new JArray();

    /// <summary>A quest of the GuildQuests sheet as the guild holds it: its squad and lock, kept once a member changed them.</summary>
    private JObject Quest(Guild guild, int questId)
    {
        // Quest state is created only on first asking, and only for an id that the sheet holds.
        // Once created, it is kept even if the sheet changes later.
        if (!guild.Quests.TryGetValue(questId, out JObject quest) && QuestSheet().Any(q => (int) q["def_id"] == questId))
        {
            quest = guild.Quests[questId] = new JObject { ["QuestId"] = questId, ["DonationLevel"] = 0, ["Locked"] = false, ["Squad"] = new JArray() };
        }
        return quest;
    }

    private (long, string) Write(Player player, Conversation conversation, string body)
    {
        // Each mail keeps both a DateTime and Unix seconds; Unread and the conversation list use
        // the seconds.
        conversation.Mails.Add(new JObject { ["id"] = _nextId++, ["from"] = player.Id, ["body"] = body, ["sent_at"] = DateTime.UtcNow, ["sent_at_unix"] = Now() });
        // Clearing Hidden makes a hidden conversation show again for both players once a new mail
        // arrives.
        conversation.Hidden.Clear();
        Push(Find(conversation.Other(player.Id)), "conversations:refresh");
        return (0, "");
    }

    private static (long, string) Mark(Dictionary<int, Friend> list, int id, Action<Friend> mark)
    {
        if (!list.TryGetValue(id, out Friend entry))
        {
            return (NotFound, "Unknown player");
        }
        mark(entry);
        return (0, "");
    }

    /// <summary>
    /// Conversations are returned in creation order.
    /// </summary>
    private IEnumerable<Conversation> Conversations(Player player) => _conversations.Where(c => c.A == player.Id || c.B == player.Id);

    /// <summary>
    /// A player with no LastSeen entry counts from 0, so every mail from the other side is unread.
    /// For example, with LastSeen at 100, a mail from the other side sent at 120 is unread, while
    /// the player's own mails never are.
    /// </summary>
    private static bool Unread(Conversation c, int id) =>
        c.Mails.Any(m => (int) m["from"] != id && (long) m["sent_at_unix"] > (c.LastSeen.TryGetValue(id, out long seen) ? seen : 0));

    private Player Find(int id) => _players.Find(p => p.Id == id);

    private static void Push(Player player, string command)
    {
        // A push already queued is not added again. Three friend requests before the next batch
        // give one "friends:refresh_requests".
        if (player != null && !player.Pushes.Contains(command))
        {
            player.Pushes.Add(command);
        }
    }

    /// <summary>
    /// Level, power and icon are fixed values, and last_activity is always the current time.
    /// </summary>
    private JObject Detail(Player p) => new JObject { ["id"] = p.Id, ["name"] = p.Name, ["power"] = 0, ["level"] = 1,
        ["guild_name"] = _guilds.Find(g => g.Id == p.GuildId)?.Name ?? "", ["player_icon"] = 0, ["last_activity"] = Now() };

    private JObject Short(Player p) => new JObject { ["id"] = p.Id, ["name"] = p.Name, ["level"] = 1, ["icon_id"] = 0,
        ["guild"] = _guilds.Find(g => g.Id == p.GuildId)?.Name ?? "" };

    private static JObject Envelope(string type, JObject data) => new JObject { ["Type"] = type, ["Data"] = data };

    private static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    /// <summary>
    /// Success is true only for code 0. Time is UTC to the second, ending in Z. Message and
    /// ErrorMessage carry the same text.
    /// </summary>
    private static JObject Answer(long code = 0, string message = "") => new JObject
    {
        ["Success"] = code == 0,
        ["Time"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
        ["Error"] = new JObject { ["Code"] = code, ["Message"] = message, ["ErrorMessage"] = message, ["Hash"] = "" }
    };
}
