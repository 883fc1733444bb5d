using System;
using System.Text;

/// <summary>Starts the game under the console host and reads commands, one a line, from standard input.</summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		GameHost host;
		try
		{
			host = GameHost.FromArgs(args, Console.Out);
		}
		catch (ArgumentException e)
		{
			Console.Error.WriteLine(e.Message);
			return 2;
		}
		host.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!host.Run(line)) break;
		}
		return 0;
	}
}
