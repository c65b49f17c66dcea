// The host's entry: each argument is one command line; with no arguments, or the argument "-", the
// commands come from standard input, one a line.
using System;

namespace PelriBex.Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length == 0 || (args.Length == 1 && args[0] == "-"))
			{
				string line;
				while ((line = Console.ReadLine()) != null && Host.Execute(line))
				{
				}
			}
			else
			{
				foreach (string arg in args)
				{
					if (!Host.Execute(arg))
					{
						break;
					}
				}
			}
			return 0;
		}
	}
}
