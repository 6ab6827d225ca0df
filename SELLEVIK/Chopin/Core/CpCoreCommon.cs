/*
 * Declares shared core types for Chopin: a tween callback contract, the reasons a resource load
 * can fail with matching success and failure callbacks, MessagePack format bytes, and a byte-sized
 * data type tag.
 */
namespace SELLEVIK.Chopin.Core
{
  /// <summary>
  /// Both members receive the CpGalsalorTween driving the tween, so an implementer reads tween
  /// state from that context instead of storing it.
  /// </summary>
  public interface ICpTween
  {
    void StartTween(CpGalsalorTween context);

    void UpdateTween(float value, CpGalsalorTween context);
  }

  public enum LoadFailedReason
  {
    NotFailed = 0,
    UriInvalid,
    LoadError,
    Canceled,
    FileNotFound
  }

  /// <summary>
  /// Values are the MessagePack first-byte codes; each Fix entry is the base of a range whose low
  /// bits carry a small value or length, so a three-element array starts with 0x90 + 3 = 0x93.
  /// </summary>
  internal enum PackFormat : byte
  {
    PositiveFixInt = 0x00,
    NegativeFixInt = 0xe0,
    FixMap = 0x80,
    FixArray = 0x90,
    FixStr = 0xa0,
    FixExt1 = 0xd4,
    FixExt2 = 0xd5,
    FixExt4 = 0xd6,
    FixExt8 = 0xd7,
    FixExt16 = 0xd8,
    Nil = 0xc0,
    /// <summary>
    /// MessagePack reserves this byte, so it should never appear in valid input.
    /// </summary>
    NeverUsed = 0xc1,
    False = 0xc2,
    True = 0xc3,
    Bin8 = 0xc4,
    Bin16 = 0xc5,
    Bin32 = 0xc6,
    Ext8 = 0xc7,
    Ext16 = 0xc8,
    Ext32 = 0xc9,
    Float32 = 0xca,
    Float64 = 0xcb,
    Uint8 = 0xcc,
    Uint16 = 0xcd,
    Uint32 = 0xce,
    Uint64 = 0xcf,
    Int8 = 0xd0,
    Int16 = 0xd1,
    Int32 = 0xd2,
    Int64 = 0xd3,
    Str8 = 0xd9,
    Str16 = 0xda,
    Str32 = 0xdb,
    Array16 = 0xdc,
    Array32 = 0xdd,
    Map16 = 0xde,
    Map32 = 0xdf
  }

  public delegate void ResourceLoadFailedHandler(string uri, object user_data);

  public delegate void ResourceLoadSuccessHandler(object resource, object user_data);

  /// <summary>
  /// Scalars are numbered from 16 and strings and containers from 32, leaving gaps so the kind can
  /// be grouped by numeric range.
  /// </summary>
  public enum RpDataType : byte
  {
    Unknown = 0,
    Object = 1,
    Int8 = 16,
    Int16 = 17,
    Int32 = 18,
    Int64 = 19,
    Uint8 = 20,
    Uint16 = 21,
    Uint32 = 22,
    Uint64 = 23,
    Float32 = 24,
    Float64 = 25,
    Bool = 26,
    Char = 27,
    String = 32,
    Array = 33,
    List = 34,
    Map = 35
  }
}
