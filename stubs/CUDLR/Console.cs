// Stand-in for the CUDLR debug console plug-in, not the plug-in: no web server. It finds every
// static method marked [Command] in this assembly; Console.Run(line) takes a typed line "name arg...":
// the command (all the game's are marked runOnMainThread) is queued as a QueuedCommand and runs at
// the next Console.Update() (the frame loop calls it once a frame). "help" lists the commands, an
// unknown name is answered. Log goes to Debug.Log.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace CUDLR
{
	[System.AttributeUsage(System.AttributeTargets.Method)]
	public class CommandAttribute : System.Attribute
	{
		public string m_command;
		public string m_help;
		public MethodInfo m_method;

		public CommandAttribute(string cmd, string help, bool runOnMainThread = true)
		{
			m_command = cmd;
			m_help = help;
		}
	}

	public static class Console
	{
		private static readonly Queue<QueuedCommand> mainThreadQueue = new Queue<QueuedCommand>();
		private static SortedDictionary<string, CommandAttribute> commands;

		public static void Log(string text)
		{
			Debug.Log(text);
		}

		public static void Run(string line)
		{
			string[] words = line.Trim().Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return;
			}
			Log("> " + line.Trim());
			CommandAttribute command;
			if (!Commands().TryGetValue(words[0].ToLowerInvariant(), out command))
			{
				if (words[0].ToLowerInvariant() == "help")
				{
					foreach (CommandAttribute c in Commands().Values)
					{
						Log(c.m_command + ": " + c.m_help);
					}
				}
				else
				{
					Log("unknown command: " + words[0]);
				}
				return;
			}
			QueuedCommand queued = new QueuedCommand();
			queued.command = command;
			queued.args = words[1..];
			mainThreadQueue.Enqueue(queued);
		}

		/// Runs the main-thread commands queued since the last call.
		public static void Update()
		{
			while (mainThreadQueue.Count > 0)
			{
				Execute(mainThreadQueue.Dequeue());
			}
		}

		private static void Execute(QueuedCommand queued)
		{
			MethodInfo method = queued.command.m_method;
			ParameterInfo[] parameters = method.GetParameters();
			object[] callArgs = new object[parameters.Length];
			if (parameters.Length == 1)
			{
				callArgs[0] = parameters[0].ParameterType == typeof(string[]) ? (object)queued.args : new List<string>(queued.args);
			}
			try
			{
				method.Invoke(null, callArgs);
			}
			catch (TargetInvocationException e)
			{
				Log("command " + queued.command.m_command + " failed: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		private static SortedDictionary<string, CommandAttribute> Commands()
		{
			if (commands == null)
			{
				commands = new SortedDictionary<string, CommandAttribute>();
				foreach (System.Type type in typeof(Console).Assembly.GetTypes())
				{
					foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					{
						CommandAttribute command = method.GetCustomAttribute<CommandAttribute>();
						if (command != null)
						{
							command.m_method = method;
							commands[command.m_command.ToLowerInvariant()] = command;
						}
					}
				}
			}
			return commands;
		}
	}
}
