namespace ExitGames.Client.Photon
{
    /// <summary>A fixed set of identifiers for destination "groups" to send Photon events to.</summary>
    public enum ReceiverGroup : byte
    {
        /// <summary>All others get the event.</summary>
        Others,

        /// <summary>Everyone in the same room gets the event.</summary>
        All,

        /// <summary>Only the MasterClient gets the event.</summary>
        MasterClient
    }
}
