// Stand-in for the analytics plug-in (GA), not the service: nothing is sent; each event is kept in
// GA.Events (Kind "Design" or "Business", Name, Values) and printed through Debug.Log.
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
	public class Event
	{
		public string Kind;
		public string Name;
		public object[] Values;

		public override string ToString()
		{
			return "GA " + Kind + " event " + Name + (Values.Length > 0 ? " " + string.Join(" ", Values) : "");
		}
	}

	/// Settings object of the plug-in; nothing of it is read.
	public class Settings
	{
	}

	public static readonly List<Event> Events = new List<Event>();
	public static readonly Settings SettingsGA = new Settings();

	private static void Record(string kind, string name, params object[] values)
	{
		Event e = new Event { Kind = kind, Name = name, Values = values };
		Events.Add(e);
		Debug.Log(e.ToString());
	}

	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string eventName)
			{
				Record("Design", eventName);
			}
		}

		public static class Business
		{
			public static void NewEvent(string eventName, string currency, int amount)
			{
				Record("Business", eventName, currency, amount);
			}
		}
	}
}
