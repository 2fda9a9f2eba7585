// Stands in for the GameAnalytics plugin (GA, GA_API, GA_Design, GA_Queue, GA_SpecialEvents): design events are kept in memory, nothing is sent.
using System.Collections.Generic;

public static class GA
{
	public static readonly GA_API API = new GA_API();
}

public class GA_API
{
	public readonly GA_Design Design = new GA_Design();
}

public class GA_Design
{
	public void NewEvent(string eventName)
	{
		GA_Queue.Events.Add(new GA_Queue.Event { Name = eventName });
	}

	public void NewEvent(string eventName, float x, float y, float z)
	{
		GA_Queue.Events.Add(new GA_Queue.Event { Name = eventName, X = x, Y = y, Z = z });
	}

	public void NewEvent(string eventName, float? eventValue, float x, float y, float z)
	{
		GA_Queue.Events.Add(new GA_Queue.Event { Name = eventName, Value = eventValue, X = x, Y = y, Z = z });
	}
}

public static class GA_Queue
{
	public class Event
	{
		public string Name;
		public float? Value;
		public float X, Y, Z;
	}

	// Every design event in the order it was made; tests may read or clear it.
	public static readonly List<Event> Events = new List<Event>();

	// Sends the queue at once in the library; nothing leaves the process here.
	public static void ForceSubmit()
	{
	}
}

public static class GA_SpecialEvents
{
	// Queues the average frame rate in the library; not recorded here.
	public static void SubmitAverageFPS()
	{
	}
}
