namespace UniLua
{
  public interface ILuaFileLoader
  {
    System.IO.Stream OpenFile(string file_name);

    bool Readable(string file_name);
  }

  public delegate int CSharpFunctionDelegate(ILuaState state);

  public static class LuaConstants
  {
    /// <summary>
    /// As in Lua, luaL_ref gives LUA_REFNIL for a nil value, and LUA_NOREF is never a valid
    /// reference.
    /// </summary>
    public const int LUA_NOREF = -2;
    public const int LUA_REFNIL = -1;
  }

  #region enum

  /// <summary>
  /// http://www.lua.org/pil/25.2.html
  /// </summary>
  public enum LuaEq
  {
    /// <summary>
    /// Only equal, less-than and less-or-equal exist; greater-than comparisons swap the operands.
    /// </summary>
    LUA_OPEQ = 0,
    LUA_OPLT = 1,
    LUA_OPLE = 2,
  }

  public delegate void LuaHookDelegate(ILuaState lua, LuaDebug ar);

  public static class LuaLimits
  {
    /// <summary>
    /// This is two below int.MaxValue (2147483647), so adding 1 or 2 to a value within this limit
    /// cannot overflow.
    /// </summary>
    public const int MAX_INT = 2147483645;
    public const int MAXUPVAL = 255;

    public const int LUAI_MAXCCALLS = 200;

    public const int MAXSTACK = 250;
  }

  public interface ILoadInfo
  {
    int ReadByte();

    int PeekByte();
  }

  public delegate DumpStatus LuaWriter(byte[] bytes, int start, int length);
  #endregion

  #region internal

  internal enum OpArgMask
  {
    OpArgN,
    OpArgU,
    OpArgR,
    OpArgK,
  }
  
  internal struct OpCodeMode
  {
    public bool TMode;
    public bool AMode;
    public OpArgMask BMode;
    public OpArgMask CMode;
    public OpMode OpMode;
  }

  internal enum OpMode
  {
    /// <summary>
    /// Lua 5.2 instruction layout: 6-bit opcode, 8-bit A, 9-bit B and C, 18-bit Bx, sBx stored as
    /// Bx minus 131071, and 26-bit Ax.
    /// </summary>
    iABC,
    iABx,
    iAsBx,
    iAx
  }

  internal delegate void PFuncDelegate<T>(ref T ud);
  #endregion

  #region types

  public enum BinOpr
  {
    ADD = 0,
    SUB,
    MUL,
    DIV,
    MOD,
    POW,
    CONCAT,
    EQ,
    LT,
    LE,
    NE,
    GT,
    GE,
    AND,
    OR,
    NOBINOPR
  }

  /// <summary>
  /// Each value is a distinct power of two, so the flags combine with | even though the enum lacks
  /// [Flags].
  /// </summary>
  public enum CallStatus
  {
    CIST_NONE = 0,
    CIST_LUA = 1 << 0,
    CIST_HOOKED = 1 << 1,
    CIST_REENTRY = 1 << 2,
    CIST_YIELDED = 1 << 3,
    CIST_YPCALL = 1 << 4,
    CIST_STAT = 1 << 5,
    CIST_TAIL = 1 << 6
  }

  public enum ClosureType
  {
    LUA,
    CSHARP
  }

  public enum DumpStatus
  {
    OK,
    ERROR
  }

  public enum ExpKind
  {
    VVOID,	/* no value, e.g. return; = (void)0 */
    VNIL,	/* no value */
    VTRUE,	/* e.g. return; = true */
    VFALSE,	/* e.g. return; = false */
    VK,		/* info = index in 'k' of constant */
    VKNUM,	/* nval = numerical value */
    VNONRELOC, /* info = result register */
    VLOCAL,  /* info = local register */
    VUPVAL,  /* info = index in upvures */
    VINDEXED,  /* t=register/upvalue; idx=R/K */
    VJMP,  /* info = instruction pc */
    VRELOCABLE, /* info = instruction pc */
    VCALL,  /* info = instruction pc */
    VVARARG  /* info = instruction pc */
  }

  public enum UnOpr
  {
    MINUS = 0, NOT, LEN, NOUNOPR
  }
  #endregion
}
