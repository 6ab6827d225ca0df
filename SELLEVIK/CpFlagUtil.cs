/*
 * Bit-mask helpers for 64-bit values that return the new mask.
 */
using System;

public static class CpFlagUtil
{
    //活性フラグを設定
    public static UInt64 SetFlag(UInt64 myFlagValues, UInt64 flag)
    {
        return myFlagValues | flag;
    }

    //活性フラグを解除
    public static UInt64 RemoveFlag(UInt64 myFlagValues, UInt64 flag)
    {
        return myFlagValues & ~flag;
    }

    //引数で指定された活性フラグを所持しているかどうか
    public static bool HasFlag(UInt64 myFlagValues, UInt64 flag)
    {
        // True only when every bit of flag is set: 0b0101 with flag 0b0011 gives false, and flag 0
        // always gives true.
        return (myFlagValues & flag)== flag;
    }

    //引数で指定された活性フラグを反転する
    public static ulong ToggleFlag(ulong myFlagValues, UInt64 flag)
    {
        return myFlagValues ^ flag;
    }
}
