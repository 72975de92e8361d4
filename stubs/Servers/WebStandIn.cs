// Stand-in for the web pages the app shows (events feed, train schedule, a venue's Foursquare page),
// the photo and icon image hosts (blank PNGs) and the internet radio streams, so that no run reaches
// the real servers.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

static class WebStandIn
{
	static readonly byte[] Photo = Png(300, 200);
	static readonly byte[] Icon = Png(32, 32);
	static readonly byte[] Mp3 = SilentMp3(10);

	public static void Handle(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath;
		path = path.Length > 1 ? path.TrimEnd('/') : path;
		string page = path == "/events/stream" ? "events.html" : path == "/events/stream/2" ? "events2.html"
			: path == "/train" ? "train.html" : (path + "/").StartsWith("/foursquare/") ? "venue.html" : null;
		if (page != null)
		{
			string html = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", page));
			html = html.Replace("{path}", WebUtility.HtmlEncode(path));
			StandInServers.Send(ctx, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html));
		}
		else if (path.StartsWith("/img/"))
			StandInServers.Send(ctx, 200, "image/png", path.StartsWith("/img/general/") ? Photo : Icon);
		else
			StandInServers.Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("Not found: " + path));
	}

	// Any GET on a radio port: a short stream of silent MPEG audio frames, then the connection closes.
	public static void Radio(HttpListenerContext ctx)
	{
		ctx.Response.KeepAlive = false;
		StandInServers.Send(ctx, 200, "audio/mpeg", Mp3);
	}

	// MPEG-1 layer III, 128 kbit/s, 44.1 kHz: 417-byte frames, a header and zeros.
	static byte[] SilentMp3(int frames)
	{
		byte[] bytes = new byte[frames * 417];
		for (int i = 0; i < frames; i++)
			new byte[] { 0xFF, 0xFB, 0x90, 0x64 }.CopyTo(bytes, i * 417);
		return bytes;
	}

	// A fully transparent RGBA PNG: each row is filter 0 and zero bytes.
	static byte[] Png(int width, int height)
	{
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		byte[] header = { 0, 0, 0, 0, 0, 0, 0, 0, 8, 6, 0, 0, 0 };	// 8 bits a sample, RGBA
		BinaryPrimitives.WriteInt32BigEndian(header, width);
		BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
		Chunk(png, "IHDR", header);
		MemoryStream packed = new MemoryStream();
		using (ZLibStream zlib = new ZLibStream(packed, CompressionLevel.Optimal, true))
			zlib.Write(new byte[height * (1 + width * 4)]);
		Chunk(png, "IDAT", packed.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(Stream png, string type, byte[] data)
	{
		byte[] chunk = new byte[12 + data.Length];
		BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
		Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
		data.CopyTo(chunk, 8);
		uint crc = 0xFFFFFFFF;	// CRC-32 of type and data
		for (int i = 4; i < 8 + data.Length; i++)
		{
			crc ^= chunk[i];
			for (int k = 0; k < 8; k++)
				crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
		}
		BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(8 + data.Length), ~crc);
		png.Write(chunk);
	}
}
