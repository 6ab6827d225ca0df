namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Default values of the avatar data: the tribes that get their own looks locator
    /// (CpAvatarInfo.Tribe, numbered as EnumDefine.TRIBE; the same two tribes get their own
    /// item-get effect states).
    /// </summary>
    public static class DefaultDBPeer
    {
        public enum AVATAR_TRIBE
        {
            Beastman = (int)EnumDefine.TRIBE.GALKA,
            AbyssGreat = (int)EnumDefine.TRIBE.TARUTARU,
        }
    }
}
