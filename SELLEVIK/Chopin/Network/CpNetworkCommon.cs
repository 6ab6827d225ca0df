/*
 * Network-layer types: a byte tag for web API buffer kinds, the web API error codes, peer
 * connection states and a listener for download results.
 */
using System;

namespace SELLEVIK.Chopin.Network
{
  public enum CpWebApiBufferType : byte
  {
    Command = 1,
    Message = 2,
    StateChange = 3,
    Error = 4
  }

  /// <summary>
  /// Zero means no error and every other code is negative, grouped in bands (connect failures from
  /// -30, disconnect from -40, protocol from -50, send from -80), so a range check can classify a
  /// code.
  /// </summary>
  public enum CpWebApiErrorCode
  {
    None = 0,
    Internal = -1,
    Undefined = -2,
    DontHashMatch = -3,
    Application = -4,
    InternalTimeout = -5,
    NetworkIsUnreachable = -6,
    ConnectionTimeOut = -7,
    UnexpectedException = -10,
    SocketException = -11,
    OutOfMemoryException = -12,
    InvalidCastException = -13,
    SocketDisConnected = -21,
    PingPongException = -22,
    ReceiveSizeZero = -23,
    PingPong = -24,
    OtherException = -25,
    SSHExit = -26,
    ExitRequest = -27,
    HostAddressException = -30,
    ConnectSocketException = -31,
    ConnectOutOfMemoryException = -32,
    ConnectUnexpectedException = -33,
    ConnectAbort = -34,
    LoginFaild = -35,
    LoginMsgFailed = -36,
    LoginPollFailed = -37,
    LoginException = -38,
    DisConnectSocketException = -40,
    DisConnectOutOfMemoryException = -41,
    DisConnectUnexpectedException = -42,
    AlreadyDisConnect = -43,
    ShutdownFaild = -44,
    ProtocolException = -50,
    ProtocolArgumentException = -51,
    InvalidUnpackException = -52,
    NoConnected = -70,
    URLError = -71,
    DeserializeCastError = -72,
    SendError = -80,
    NonCommand = -81
  }

  /// <summary>
  /// Byte-backed with Disconnected at 0, so a default or zeroed field reads as Disconnected.
  /// </summary>
  public enum CpWebApiPeerState : byte
  {
    Disconnected = 0,
    Connecting,
    Connected,
    Disconnecting,
    Suspend
  }

  /// <summary>
  /// Success gets the downloaded file path and failure gets the Exception; both also receive
  /// user_data.
  /// </summary>
  public interface ICpWebDownloaderListener
  {
    void OnWebDownloadComplete(string file_path, object user_data);

    void OnWebDownloadError(Exception error_exception, object user_data);
  }
}
