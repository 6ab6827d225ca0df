// Stands in for UniLua's function prototypes (LuaProto, TValue, stack slots, DumpState) over KeraLua (native
// Lua 5.4): a prototype is read from the binary chunk that lua_dump writes for a function on the stack.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using K = KeraLua;

namespace UniLua
{
  public enum LuaOp
  {
    OP_MOVE, OP_LOADI, OP_LOADF, OP_LOADK, OP_LOADKX, OP_LOADFALSE, OP_LFALSESKIP, OP_LOADTRUE, OP_LOADNIL,
    OP_GETUPVAL, OP_SETUPVAL, OP_GETTABUP, OP_GETTABLE, OP_GETI, OP_GETFIELD, OP_SETTABUP, OP_SETTABLE, OP_SETI,
    OP_SETFIELD, OP_NEWTABLE, OP_SELF, OP_ADDI, OP_ADDK, OP_SUBK, OP_MULK, OP_MODK, OP_POWK, OP_DIVK, OP_IDIVK,
    OP_BANDK, OP_BORK, OP_BXORK, OP_SHRI, OP_SHLI, OP_ADD, OP_SUB, OP_MUL, OP_MOD, OP_POW, OP_DIV, OP_IDIV,
    OP_BAND, OP_BOR, OP_BXOR, OP_SHL, OP_SHR, OP_MMBIN, OP_MMBINI, OP_MMBINK, OP_UNM, OP_BNOT, OP_NOT, OP_LEN,
    OP_CONCAT, OP_CLOSE, OP_TBC, OP_JMP, OP_EQ, OP_LT, OP_LE, OP_EQK, OP_EQI, OP_LTI, OP_LEI, OP_GTI, OP_GEI,
    OP_TEST, OP_TESTSET, OP_CALL, OP_TAILCALL, OP_RETURN, OP_RETURN0, OP_RETURN1, OP_FORLOOP, OP_FORPREP,
    OP_TFORPREP, OP_TFORCALL, OP_TFORLOOP, OP_SETLIST, OP_CLOSURE, OP_VARARG, OP_VARARGPREP, OP_EXTRAARG,
  }

  /// <summary>One Lua 5.4 instruction: 7-bit opcode, A at bit 7, k at 15, B at 16, C at 24; Bx/sBx at 15, Ax/sJ at 7.</summary>
  public struct Instruction
  {
    public uint Value;

    public LuaOp Op { get { return (LuaOp)(Value & 0x7F); } }

    public override string ToString()
    {
      int a = (int)(Value >> 7) & 0xFF, bx = (int)(Value >> 15);
      switch (Op)
      {
        case LuaOp.OP_LOADI: case LuaOp.OP_LOADF:
          return string.Format("{0} {1} {2}", Op.ToString().Substring(3), a, bx - 65535);
        case LuaOp.OP_LOADK: case LuaOp.OP_LOADKX: case LuaOp.OP_CLOSURE: case LuaOp.OP_FORLOOP:
        case LuaOp.OP_FORPREP: case LuaOp.OP_TFORPREP: case LuaOp.OP_TFORLOOP:
          return string.Format("{0} {1} {2}", Op.ToString().Substring(3), a, bx);
        case LuaOp.OP_JMP:
          return string.Format("{0} {1}", Op.ToString().Substring(3), (int)(Value >> 7) - 16777215);
        case LuaOp.OP_EXTRAARG:
          return string.Format("{0} {1}", Op.ToString().Substring(3), Value >> 7);
        default:
          return string.Format("{0} {1} {2} {3}{4}", Op.ToString().Substring(3), a, (Value >> 16) & 0xFF, Value >> 24, ((Value >> 15) & 1) != 0 ? "k" : string.Empty);
      }
    }
  }

  public class TValue
  {
    public int Tt;
    public double NValue;
    public ulong UInt64Value;
    public object OValue;

    public LuaLClosure ClLValue() { return OValue as LuaLClosure; }
  }

  public class StkId
  {
    public int Index;
    public TValue V = new TValue();
  }

  public class LuaLClosure
  {
    public LuaProto Proto;
  }

  public class LocVar
  {
    public string VarName;
    public int StartPc;
    public int EndPc;
  }

  public class UpvalDesc
  {
    public string Name;
    public bool InStack;
    public int Index;
  }

  public class LuaProto
  {
    public string Source;
    public int LineDefined;
    public int LastLineDefined;
    public int NumParams;
    public bool IsVarArg;
    public int MaxStackSize;
    public List<Instruction> Code = new List<Instruction>();
    public List<StkId> K = new List<StkId>();
    public List<LuaProto> P = new List<LuaProto>();
    public List<int> LineInfo = new List<int>();
    public List<LocVar> LocVars = new List<LocVar>();
    public List<UpvalDesc> Upvalues = new List<UpvalDesc>();

    // The chunks lua_dump wrote for this (main) function, full and stripped.
    internal byte[] Chunk;
    internal byte[] StrippedChunk;

    /// <summary>Reads the Lua function at the index (a main function: the header is skipped).</summary>
    internal static LuaProto FromStack(K.Lua lua, int index)
    {
      byte[] chunk = Dump(lua, index, false);
      BinaryReader reader = new BinaryReader(new MemoryStream(chunk));
      reader.ReadBytes(32); // signature, version, format, data, sizes, test integer and number, upvalue count
      LuaProto proto = Read(reader, null);
      proto.Chunk = chunk;
      proto.StrippedChunk = Dump(lua, index, true);
      return proto;
    }

    private static byte[] Dump(K.Lua lua, int index, bool strip)
    {
      MemoryStream mem = new MemoryStream();
      K.LuaWriter writer = (state, p, size, ud) =>
      {
        byte[] bytes = new byte[(int)size];
        Marshal.Copy(p, bytes, 0, bytes.Length);
        mem.Write(bytes, 0, bytes.Length);
        return 0;
      };
      lua.PushCopy(index);
      lua.Dump(writer, IntPtr.Zero, strip);
      lua.Pop(1);
      GC.KeepAlive(writer);
      return mem.ToArray();
    }

    private static int Size(BinaryReader r)
    {
      int x = 0, b;
      do { b = r.ReadByte(); x = (x << 7) | (b & 0x7F); } while ((b & 0x80) == 0);
      return x;
    }

    private static string String(BinaryReader r)
    {
      int size = Size(r);
      return size == 0 ? null : System.Text.Encoding.UTF8.GetString(r.ReadBytes(size - 1));
    }

    private static LuaProto Read(BinaryReader r, string parent_source)
    {
      LuaProto f = new LuaProto();
      f.Source = String(r) ?? parent_source;
      f.LineDefined = Size(r);
      f.LastLineDefined = Size(r);
      f.NumParams = r.ReadByte();
      f.IsVarArg = r.ReadByte() != 0;
      f.MaxStackSize = r.ReadByte();
      for (int i = Size(r); i > 0; --i) f.Code.Add(new Instruction { Value = r.ReadUInt32() });
      for (int i = Size(r); i > 0; --i)
      {
        StkId k = new StkId();
        int tt = r.ReadByte();
        k.V.Tt = tt & 0x0F;
        if (tt == 0x11) k.V.UInt64Value = 1;
        else if (tt == 0x03) { long n = r.ReadInt64(); k.V.NValue = n; k.V.UInt64Value = (ulong)n; }
        else if (tt == 0x13) k.V.NValue = r.ReadDouble();
        else if (k.V.Tt == (int)LuaType.LUA_TSTRING) k.V.OValue = String(r);
        f.K.Add(k);
      }
      for (int i = Size(r); i > 0; --i)
      {
        f.Upvalues.Add(new UpvalDesc { InStack = r.ReadByte() != 0, Index = r.ReadByte() });
        r.ReadByte(); // kind
      }
      for (int i = Size(r); i > 0; --i) f.P.Add(Read(r, f.Source));
      // Line deltas per instruction, with -128 marking an instruction whose line is in the absolute list.
      sbyte[] deltas = new sbyte[Size(r)];
      for (int i = 0; i < deltas.Length; ++i) deltas[i] = r.ReadSByte();
      Dictionary<int, int> absolute = new Dictionary<int, int>();
      for (int i = Size(r); i > 0; --i) { int pc = Size(r); absolute[pc] = Size(r); }
      int line = f.LineDefined;
      for (int pc = 0; pc < deltas.Length; ++pc)
      {
        line = deltas[pc] == -128 ? absolute[pc] : line + deltas[pc];
        f.LineInfo.Add(line);
      }
      for (int i = Size(r); i > 0; --i) f.LocVars.Add(new LocVar { VarName = String(r), StartPc = Size(r), EndPc = Size(r) });
      int names = Size(r);
      for (int i = 0; i < names; ++i) f.Upvalues[i].Name = String(r);
      return f;
    }
  }

  public static class DumpState
  {
    /// <summary>Writes the binary chunk of a main function prototype.</summary>
    public static DumpStatus Dump(LuaProto proto, LuaWriter writer, bool strip)
    {
      byte[] chunk = strip ? proto.StrippedChunk : proto.Chunk;
      return writer(chunk, 0, chunk.Length);
    }
  }

  public partial class LuaState
  {
    /// <summary>The slot above the last value (UniLua counts the slot under index 1 as 0).</summary>
    public StkId Top { get { return new StkId { Index = L.GetTop() + 1 }; } }

    /// <summary>The stack's slots, index 1 to the top, with the LUA_MINSTACK free slots Lua keeps above it.</summary>
    public StkId[] Stack
    {
      // Each get builds new copies, so writing to a slot leaves the Lua stack unchanged, unlike
      // UniLua, whose slots are the stack itself.
      get
      {
        int top = L.GetTop();
        StkId[] stack = new StkId[top + 1 + 20];
        for (int i = 0; i < stack.Length; ++i)
        {
          stack[i] = new StkId { Index = i };
          if (i < 1 || i > top) continue;
          TValue v = stack[i].V;
          v.Tt = (int)Type(i);
          switch ((LuaType)v.Tt)
          {
            case LuaType.LUA_TBOOLEAN: v.UInt64Value = L.ToBoolean(i) ? 1UL : 0UL; break;
            case LuaType.LUA_TNUMBER: v.NValue = L.ToNumber(i); v.UInt64Value = (ulong)L.ToInteger(i); break;
            case LuaType.LUA_TSTRING: v.OValue = L.ToString(i, false); break;
            case LuaType.LUA_TLIGHTUSERDATA: v.OValue = ToObject(i); break;
            case LuaType.LUA_TFUNCTION:
              if (!L.IsCFunction(i)) v.OValue = new LuaLClosure { Proto = LuaProto.FromStack(L, i) };
              break;
          }
        }
        return stack;
      }
    }
  }
}
