// Stand-in for the game's ranking and save server (not the real server).
// All state (accounts, best scores, saves) is kept in memory only.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

public class RankingServer
{
    readonly object gate = new object();
    readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
    readonly Dictionary<string, int> scores = new Dictionary<string, int>();
    readonly Dictionary<string, string> saves = new Dictionary<string, string>();
    readonly int requestedPort;
    TcpListener listener;

    public RankingServer(int port = 3000) { requestedPort = port; }

    public int Port { get; private set; }

    public void Start()
    {
        listener = new TcpListener(IPAddress.Loopback, requestedPort);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(AcceptLoop) { IsBackground = true }.Start();
    }

    public void Stop() => listener?.Stop();

    void AcceptLoop()
    {
        try
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }
        catch (Exception) { }   // listener stopped
    }

    void Serve(TcpClient client)
    {
        try
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine = reader.ReadLine() ?? "";
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }   // skip headers

                string[] parts = requestLine.Split(' ');
                string target = parts.Length > 1 ? parts[1] : "/";
                byte[] body = Encoding.UTF8.GetBytes(Handle(target));
                string head = "HTTP/1.1 200 OK\r\n" +
                              "Content-Type: text/plain; charset=utf-8\r\n" +
                              "Content-Length: " + body.Length + "\r\n" +
                              "Connection: close\r\n\r\n";
                stream.Write(Encoding.ASCII.GetBytes(head));
                stream.Write(body);
            }
        }
        catch (Exception) { }   // client went away
    }

    string Handle(string target)
    {
        int q = target.IndexOf('?');
        string path = (q < 0 ? target : target.Substring(0, q)).TrimStart('/');
        var args = new Dictionary<string, string>();
        if (q >= 0)
        {
            foreach (string pair in target.Substring(q + 1).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq < 0) args[pair] = "";
                else args[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
        }
        string id = args.GetValueOrDefault("id", "");
        string pw = args.GetValueOrDefault("pw", "");

        lock (gate)
        {
            switch (path)
            {
                case "register":
                    return passwords.TryAdd(id, pw) ? "1" : "0";
                case "login":
                    return passwords.TryGetValue(id, out string known) && known == pw ? "1" : "0";
                case "postScore":
                case "postTopScore":
                    if (id == "" || !int.TryParse(args.GetValueOrDefault("score", ""), out int score)) return "0";
                    if (!scores.TryGetValue(id, out int best) || score > best) scores[id] = score;
                    return "1";
                case "getTopRanking":
                    if (!scores.ContainsKey(id)) return "99";
                    var top = scores.OrderByDescending(e => e.Value).ThenBy(e => e.Key, StringComparer.Ordinal)
                                    .Take(10).Select(e => new { id = e.Key, score = e.Value.ToString() });
                    return JsonSerializer.Serialize(top);
                case "getRankingPercentages":
                    int[] sorted = scores.Values.OrderByDescending(s => s).ToArray();
                    int n = sorted.Length;
                    return JsonSerializer.Serialize(Enumerable.Range(0, 99).Select(k => new
                    {
                        score = n == 0 ? 0 : sorted[Math.Min(n - 1, Math.Max(0, (int)Math.Ceiling(n * (k + 1) / 100.0) - 1))]
                    }));
                case "uploadSave":
                    saves[id] = args.GetValueOrDefault("data", "");
                    return "1";
                case "getSave":
                    return saves.TryGetValue(id, out string data) ? data : "-1";
                default:
                    return "0";
            }
        }
    }

    public static void Main(string[] args)
    {
        int port = 3000;
        if (args.Length > 0) port = int.Parse(args[0]);
        else if (int.TryParse(Environment.GetEnvironmentVariable("RANKING_PORT"), out int envPort)) port = envPort;

        var server = new RankingServer(port);
        server.Start();
        Console.WriteLine("RankingServer listening on http://127.0.0.1:" + server.Port + "/");

        var done = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
        if (!Console.IsInputRedirected)   // interactive: stop when stdin closes
            new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
        done.WaitOne();
        server.Stop();
    }
}
