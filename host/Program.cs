// The start: plays Unity's part for the app. Reads one command a line from standard input while
// the frames run; without standard input it runs until killed.
using System;
using System.Collections.Concurrent;
using System.Threading;

static class Program
{
	static void Main()
	{
		Player player = new Player(true);
		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Enqueue(line);
		}) { IsBackground = true }.Start();
		while (true)
		{
			string line;
			if (!lines.TryDequeue(out line))
				player.Frame();
			else if (line.Trim().Length > 0)
			{
				try
				{
					if (!player.Run(line))
						break;
				}
				catch (Exception e) when (e is FormatException || e is ArgumentException)
				{
					Console.WriteLine("cannot read: " + line);
				}
			}
		}
	}
}
