// Stand-in for the download and support sign-in server. It serves the files of one folder over HTTP on 127.0.0.1:
//  - any path: the file of that path under the folder (404 when it is missing);
//  - /downloads/get_mirror.php?filename=F: the mirror list, one mirror for each folder under mirrors/ (its URL is
//    /mirrors/<folder>/F, answered by whatever that folder holds) and archives/F as the archive when present;
//  - POST /signin (user=..&password=..): a session cookie for an account listed as user:password in accounts.txt;
//    files under commercial/ are served only with such a cookie.
// Requests through a proxy (absolute URL in the request line) are answered the same way, so the http_proxy
// setting points a fixed host named in the code at this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DownloadServer
{
  public class Server
  {
    readonly string root;
    readonly TcpListener listener;
    readonly HashSet<string> sessions = new HashSet<string>();

    public Server(string root, int port)
    {
      this.root = Path.GetFullPath(root);
      listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public void Start()
    {
      listener.Start();
      new Thread(() =>
      {
        try
        {
          while (true)
          {
            TcpClient c = listener.AcceptTcpClient();
            new Thread(() => Handle(c)) { IsBackground = true }.Start();
          }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
      }) { IsBackground = true }.Start();
    }

    public void Stop()
    {
      listener.Stop();
    }

    void Handle(TcpClient client)
    {
      using (client)
      using (NetworkStream stream = client.GetStream())
      {
        try
        {
          string[] request = ReadLine(stream).Split(' ');
          var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
          for (string line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
          {
            int colon = line.IndexOf(':');
            if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
          }
          string body = "";
          if (headers.ContainsKey("Content-Length"))
          {
            byte[] data = new byte[int.Parse(headers["Content-Length"])];
            for (int read = 0; read < data.Length; )
              read += stream.Read(data, read, data.Length - read);
            body = Encoding.UTF8.GetString(data);
          }
          string target = request[1];
          if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            target = "/" + target.Substring(7).Split(new[] { '/' }, 2).Skip(1).FirstOrDefault();
          string path = Uri.UnescapeDataString(target.Split('?')[0]);
          string query = target.Contains("?") ? target.Substring(target.IndexOf('?') + 1) : "";
          Console.WriteLine("{0} {1}", request[0], target);
          Respond(stream, request[0], path, Form(query), Form(body), headers);
        }
        catch (IOException) { }
      }
    }

    void Respond(Stream stream, string method, string path, Dictionary<string, string> query,
                 Dictionary<string, string> form, Dictionary<string, string> headers)
    {
      if (path == "/downloads/get_mirror.php")
      {
        Send(stream, "200 OK", "text/xml", Encoding.UTF8.GetBytes(MirrorList(query["filename"], headers)), null);
        return;
      }
      if (method == "POST" && path == "/signin")
      {
        string accounts = Path.Combine(root, "accounts.txt");
        string account = (form.ContainsKey("user") ? form["user"] : "") + ":" + (form.ContainsKey("password") ? form["password"] : "");
        if (!File.Exists(accounts) || !File.ReadAllLines(accounts).Contains(account))
        {
          Send(stream, "403 Forbidden", "text/plain", Encoding.UTF8.GetBytes("sign-in refused"), null);
          return;
        }
        string token = Guid.NewGuid().ToString("N");
        lock (sessions) sessions.Add(token);
        Send(stream, "200 OK", "text/plain", Encoding.UTF8.GetBytes("signed in"), "session=" + token + "; Path=/");
        return;
      }
      string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
      if (!file.StartsWith(root) || !File.Exists(file))
      {
        Send(stream, "404 Not Found", "text/plain", Encoding.UTF8.GetBytes("not found"), null);
        return;
      }
      if (file.StartsWith(Path.Combine(root, "commercial") + Path.DirectorySeparatorChar) && !SignedIn(headers))
      {
        Send(stream, "403 Forbidden", "text/plain", Encoding.UTF8.GetBytes("sign-in required"), null);
        return;
      }
      Send(stream, "200 OK", "application/octet-stream", File.ReadAllBytes(file), null);
    }

    bool SignedIn(Dictionary<string, string> headers)
    {
      if (!headers.ContainsKey("Cookie")) return false;
      lock (sessions)
        return headers["Cookie"].Split(';').Select(c => c.Trim())
          .Any(c => c.StartsWith("session=") && sessions.Contains(c.Substring(8)));
    }

    string MirrorList(string filename, Dictionary<string, string> headers)
    {
      string baseUrl = "http://" + headers["Host"];
      var xml = new StringBuilder("<?xml version=\"1.0\"?>\n<request>\n<ip address=\"127.0.0.1\">\n");
      string mirrors = Path.Combine(root, "mirrors");
      if (Directory.Exists(mirrors))
        foreach (string m in Directory.GetDirectories(mirrors).OrderBy(d => d, StringComparer.Ordinal))
          xml.AppendFormat("<mirror primary=\"yes\"><http>{0}/mirrors/{1}/{2}</http></mirror>\n",
                           baseUrl, Uri.EscapeDataString(Path.GetFileName(m)), Uri.EscapeDataString(filename));
      if (File.Exists(Path.Combine(root, "archives", filename)))
        xml.AppendFormat("<archive>{0}/archives/{1}</archive>\n", baseUrl, Uri.EscapeDataString(filename));
      return xml.Append("</ip>\n</request>\n").ToString();
    }

    static void Send(Stream stream, string status, string type, byte[] body, string cookie)
    {
      string head = "HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length +
                    "\r\nConnection: close\r\n" + (cookie != null ? "Set-Cookie: " + cookie + "\r\n" : "") + "\r\n";
      byte[] h = Encoding.ASCII.GetBytes(head);
      stream.Write(h, 0, h.Length);
      stream.Write(body, 0, body.Length);
    }

    static Dictionary<string, string> Form(string text)
    {
      var values = new Dictionary<string, string>();
      foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
      {
        string[] kv = pair.Split(new[] { '=' }, 2);
        values[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
      }
      return values;
    }

    static string ReadLine(Stream stream)
    {
      var line = new StringBuilder();
      for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
      {
        if (b < 0) throw new IOException("connection closed");
        if (b != '\r') line.Append((char)b);
      }
      return line.ToString();
    }

    // DownloadServer.exe <folder> <port>: serves until it is ended.
    static void Main(string[] args)
    {
      Server server = new Server(args[0], int.Parse(args[1]));
      server.Start();
      Console.WriteLine("serving {0} on 127.0.0.1:{1}", server.root, server.Port);
      Thread.Sleep(Timeout.Infinite);
    }
  }
}
