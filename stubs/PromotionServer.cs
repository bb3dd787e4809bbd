// Stand-in for the cross-promotion server: a loopback HTTP server answering
// GET <base>getads?appid=ID with a campaign JSON and serving its blank placeholder images.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Start takes a free port by briefly binding a TcpListener to port 0, then hands it to an
/// HttpListener whose requests a background thread answers one at a time until Stop closes the
/// listener. A non-GET request, an unknown path or getads without appid gets 404.
/// </summary>
public class PromotionServer
{
    // PNG, 1x1, 8-bit RGBA, one transparent pixel.
    private static readonly byte[] Png =
    {
        0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
        0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
        0x89, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41, 0x54, 0x78, 0xDA, 0x63, 0x60, 0x00, 0x02, 0x00,
        0x00, 0x05, 0x00, 0x01, 0xE9, 0xFA, 0xDC, 0xD8, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
        0xAE, 0x42, 0x60, 0x82,
    };

    // GIF89a, 1x1, two colours, colour 0 transparent, one pixel of colour 0.
    private static readonly byte[] Gif =
    {
        0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 1, 0, 1, 0, 0x80, 0, 0,
        0, 0, 0, 0xFF, 0xFF, 0xFF,
        0x21, 0xF9, 4, 1, 0, 0, 0, 0,
        0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0,
        2, 2, 0x44, 1, 0,
        0x3B
    };

    private HttpListener listener;
    private string baseUrl;

    /// <summary>Listens on a free loopback port; returns the base url, "http://127.0.0.1:PORT/".</summary>
    public string Start()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        baseUrl = "http://127.0.0.1:" + port + "/";
        listener = new HttpListener();
        listener.Prefixes.Add(baseUrl);
        listener.Start();
        var running = listener;
        new Thread(() => Serve(running)) { IsBackground = true }.Start();
        return baseUrl;
    }

    public void Stop()
    {
        listener.Close();
    }

    private void Serve(HttpListener running)
    {
        try
        {
            while (true)
            {
                Answer(running.GetContext());
            }
        }
        catch (Exception) when (!running.IsListening)
        {
            // Stop() ends the wait.
        }
    }

    private void Answer(HttpListenerContext context)
    {
        string path = context.Request.HttpMethod == "GET" ? context.Request.Url.AbsolutePath : null;
        string appId = context.Request.QueryString["appid"];
        byte[] body = null;
        string type = null;
        if (path == "/getads" && appId != null)
        {
            // images[].type: 0 = Vertical, 2 = VerticalGif (NorneLor.ImageType).
            string json = "{\"campaignId\":1,\"url\":\"https://store.example/apps/" + Uri.EscapeDataString(appId)
                + "\",\"icon\":\"" + baseUrl + "vertical.png\",\"images\":["
                + "{\"type\":0,\"url\":\"" + baseUrl + "vertical.png\"},"
                + "{\"type\":2,\"url\":\"" + baseUrl + "vertical.gif\"}]}";
            body = Encoding.UTF8.GetBytes(json);
            type = "application/json";
        }
        else if (path == "/vertical.png")
        {
            body = Png;
            type = "image/png";
        }
        else if (path == "/vertical.gif")
        {
            body = Gif;
            type = "image/gif";
        }
        var response = context.Response;
        if (body == null)
        {
            response.StatusCode = 404;
        }
        else
        {
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
        response.Close();
    }
}
