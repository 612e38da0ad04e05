// Stand-in for the distributor's CRM notification hub, a server that can't be had here.
// It is not ASP.NET SignalR: a plain HTTP server on 127.0.0.1 that answers the SignalR 2 long-polling
// protocol that Microsoft.AspNet.SignalR.Client 2.4.2 speaks (negotiate, connect, start, send, poll,
// abort) for hub DravidorNotificationHub, and writes each hub method call it receives — hub, method,
// arguments — as one JSON line to a file.
//
//   dotnet CrmHub.dll PORT LOGFILE
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CrmHubStandIn;

public static class Program
{
    static readonly object Kilit = new();
    static string kayitDosyasi;
    static long mesajNo;

    public static int Main(string[] args)
    {
        if (args.Length < 2 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: CrmHub PORT LOGFILE");
            return 2;
        }
        kayitDosyasi = args[1];
        File.WriteAllText(kayitDosyasi, "");
        var dinleyici = new HttpListener();
        dinleyici.Prefixes.Add($"http://127.0.0.1:{port}/");
        dinleyici.Start();
        Console.WriteLine($"CRM hub stand-in listening on http://127.0.0.1:{port}/");
        while (true)
        {
            HttpListenerContext baglam = dinleyici.GetContext();
            Task.Run(() => Cevapla(baglam));
        }
    }

    static async Task Cevapla(HttpListenerContext baglam)
    {
        HttpListenerRequest istek = baglam.Request;
        string yol = istek.Url.AbsolutePath.TrimEnd('/');
        string islem = yol.Substring(yol.LastIndexOf('/') + 1).ToLowerInvariant();
        string tasima = istek.QueryString["transport"];
        int durum = 200;
        string govde = "";
        try
        {
            switch (islem)
            {
                case "negotiate":
                    // Negotiate offers long polling only (TryWebSockets false), and connect with
                    // any other transport gets 400, while a SignalR 2 server can also offer
                    // WebSockets, server-sent events and forever frame.
                    govde = JsonSerializer.Serialize(new
                    {
                        Url = yol.Substring(0, yol.Length - "/negotiate".Length),
                        ConnectionToken = Guid.NewGuid().ToString("N"),
                        ConnectionId = Guid.NewGuid().ToString(),
                        KeepAliveTimeout = (double?)null,
                        DisconnectTimeout = 30.0,
                        ConnectionTimeout = 110.0,
                        TryWebSockets = false,
                        ProtocolVersion = istek.QueryString["clientProtocol"] ?? "1.5",
                        TransportConnectTimeout = 5.0,
                        LongPollDelay = 0.0,
                    });
                    break;
                case "connect":
                case "reconnect":
                    if (tasima != "longPolling") { durum = 400; break; }
                    govde = JsonSerializer.Serialize(new { C = "s-0," + Interlocked.Increment(ref mesajNo), S = 1, M = Array.Empty<object>() });
                    break;
                case "start":
                    govde = "{\"Response\":\"started\"}";
                    break;
                case "poll":
                    // A poll always comes back empty after two seconds, whereas the SignalR server
                    // holds it open until a message arrives or the timeout passes, so no
                    // server-to-client call ever reaches the client.
                    await Task.Delay(2000);
                    govde = JsonSerializer.Serialize(new { C = "s-0," + Interlocked.Increment(ref mesajNo), M = Array.Empty<object>() });
                    break;
                case "send":
                    govde = Gonderilen(istek);
                    break;
                case "abort":
                case "ping":
                    break;
                default:
                    durum = 404;
                    break;
            }
        }
        catch (Exception e)
        {
            durum = 500;
            govde = e.Message;
        }
        byte[] veri = Encoding.UTF8.GetBytes(govde);
        baglam.Response.StatusCode = durum;
        baglam.Response.ContentType = "application/json; charset=UTF-8";
        baglam.Response.ContentLength64 = veri.Length;
        try
        {
            await baglam.Response.OutputStream.WriteAsync(veri);
            baglam.Response.Close();
        }
        catch (Exception) { }
    }

    // A hub call comes as the form field data={"H":hub,"M":method,"A":[args],"I":id}
    static string Gonderilen(HttpListenerRequest istek)
    {
        string form;
        using (var okuyucu = new StreamReader(istek.InputStream, Encoding.UTF8))
            form = okuyucu.ReadToEnd();
        string data = null;
        foreach (string alan in form.Split('&'))
        {
            int esit = alan.IndexOf('=');
            if (esit > 0 && alan.Substring(0, esit) == "data")
                data = WebUtility.UrlDecode(alan.Substring(esit + 1));
        }
        if (data == null) return "";
        JsonNode cagri = JsonNode.Parse(data);
        var satir = new JsonObject
        {
            ["hub"] = cagri["H"]?.GetValue<string>(),
            ["method"] = cagri["M"]?.GetValue<string>(),
            ["args"] = cagri["A"]?.DeepClone(),
        };
        lock (Kilit)
            File.AppendAllText(kayitDosyasi, satir.ToJsonString() + "\n");
        // The hub method is only logged, never run: the reply carries just the call id, without
        // the result (R) or error (E) fields that a real hub can return.
        return cagri["I"] == null ? "" : JsonSerializer.Serialize(new { I = cagri["I"].ToString() });
    }
}
