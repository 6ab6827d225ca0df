// Stand-in for the Partytrack install tracking SDK. There is no tracking server here: it keeps the
// events it is given and sends nothing.
using System.Collections.Generic;

public static class Partytrack
{
	public static readonly List<int> Events = new List<int>();

	public static void sendEvent(int eventId) { Events.Add(eventId); }
}
