// Stand-in for the app's outside servers (Foursquare API, web pages and images, radio streams), served
// on 127.0.0.1 so that no run reaches the real services.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Threading;
using System.Web;

public sealed class StandInServers : IDisposable
{
	readonly List<HttpListener> listeners = new List<HttpListener>();

	public static StandInServers Start(int foursquarePort, int webPort, int[] radioPorts)
	{
		StandInServers s = new StandInServers();
		try
		{
			s.Listen(foursquarePort, new FoursquareStandIn().Handle);
			s.Listen(webPort, WebStandIn.Handle);
			foreach (int port in radioPorts)
				s.Listen(port, WebStandIn.Radio);
		}
		catch { s.Dispose(); throw; }
		return s;
	}

	void Listen(int port, Action<HttpListenerContext> handler)
	{
		HttpListener listener = new HttpListener();
		// Plain HTTP on loopback only, whereas the real Foursquare API host answers over HTTPS.
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listeners.Add(listener);
		listener.Start();
		new Thread(() =>
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }	// stopped
				ThreadPool.QueueUserWorkItem(_ =>
				{
					try { handler(ctx); }
					catch (Exception e) { Console.Error.WriteLine("stand-in server: " + e.Message); ctx.Response.Abort(); }
				});
			}
		}) { IsBackground = true }.Start();
	}

	public static void Send(HttpListenerContext ctx, int status, string type, byte[] body)
	{
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = type;
		ctx.Response.ContentLength64 = body.Length;
		ctx.Response.OutputStream.Write(body, 0, body.Length);
		ctx.Response.Close();
	}

	// The query of the raw request, decoded: "+" is a space, %XX a byte.
	public static NameValueCollection Query(HttpListenerRequest request)
	{
		int q = request.RawUrl.IndexOf('?');
		return HttpUtility.ParseQueryString(q < 0 ? string.Empty : request.RawUrl.Substring(q + 1));
	}

	public void Dispose()
	{
		foreach (HttpListener listener in listeners)
			try { listener.Close(); } catch (Exception) { }
		listeners.Clear();
	}
}

static class Program
{
	static void Main()
	{
		StandInServers.Start(8085, 8086, new int[] { 8069, 8337, 8144, 8140, 8149 });
		Console.WriteLine("servers ready");
		Thread.Sleep(Timeout.Infinite);
	}
}
