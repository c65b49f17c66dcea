// The host's entry: each argument is one command line; with no arguments the commands come from
// standard input, one a line.
using System;

namespace PelriBex.Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					Host.Execute(line);
				}
			}
			foreach (string arg in args)
			{
				Host.Execute(arg);
			}
			return 0;
		}
	}
}
