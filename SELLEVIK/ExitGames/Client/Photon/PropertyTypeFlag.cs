namespace ExitGames.Client.Photon
{
    using System;

    /// <summary>Flags for the flexible "get actor/room property" backend methods.</summary>
    [Flags]
    public enum PropertyTypeFlag : byte
    {
        /// <summary>Skip properties.</summary>
        None = 0,

        /// <summary>Flag to request Game Properties.</summary>
        Game = 1,
        /// <summary>Flag to request Player Properties.</summary>
        Actor = 2,
        /// <summary>Flag to request both Game and Player Properties.</summary>
        GameAndActor = 3,
    }
}
