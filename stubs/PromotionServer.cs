// Stand-in for the cross-promotion server: a loopback HTTP server answering
// GET <base>getads?appid=ID with a campaign JSON and serving its blank placeholder images.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class PromotionServer
{
    private static readonly byte[] Png = BlankPng();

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

    /// <summary>A 1x1 8-bit RGBA PNG holding one transparent pixel.</summary>
    private static byte[] BlankPng()
    {
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 });
        var pixels = new MemoryStream();
        using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
        {
            zlib.Write(new byte[5]); // filter 0, then R, G, B, A of the pixel
        }
        Chunk(png, "IDAT", pixels.ToArray());
        Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    private static void Chunk(Stream png, string name, byte[] data)
    {
        var number = new byte[4];
        BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
        png.Write(number);
        var typeAndData = new byte[4 + data.Length];
        Encoding.ASCII.GetBytes(name).CopyTo(typeAndData, 0);
        data.CopyTo(typeAndData, 4);
        png.Write(typeAndData);
        uint crc = 0xFFFFFFFF;
        foreach (byte b in typeAndData)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
            {
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
        }
        BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
        png.Write(number);
    }
}
