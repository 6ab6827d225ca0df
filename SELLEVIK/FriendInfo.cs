/// <summary>
/// Holds a friend's name, online flag and room name, settable only by derived types or within the
/// assembly; IsInRoom needs both online and a non-empty room, and ToString checks offline, then
/// playing, then on master.
/// </summary>
public class FriendInfo
{
    public FriendInfo()
    {
    }


    public string Name { get; protected internal set; }

    public bool IsOnline { get; protected internal set; }

    public string Room { get; protected internal set; }  // null when offline

    public bool IsInRoom { get { return this.IsOnline && !string.IsNullOrEmpty(this.Room); }}


    public override string ToString()
    {
        return string.Format("{0}\t is: {1}", Name, !this.IsOnline ? "offline" : this.IsInRoom ? "playing" : "on master");
    }
}
