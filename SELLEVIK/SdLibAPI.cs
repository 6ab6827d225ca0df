using System;
using System.Runtime.InteropServices;

/// <summary>
/// SdLib Interface
/// </summary>
internal sealed class SdLibAPI
{
    ///////////////////////////////////////////////////////////
    // constant.

    /// <summary>
    /// Invalid Bank ID.
    /// </summary>
    public const int INVALID_BANK_ID = 0;

    /// <summary>
    /// Invalid Sound ID.
    /// </summary>
    public const int INVALID_SOUND_ID = 0;

    ///////////////////////////////////////////////////////////
    // Runtime functions.

    /// <summary>
    /// Create SoundSystem.
    /// </summary>
    /// <param name="config"></param>
    /// <returns>
    ///     -1: Invalid arg
    ///      0: Already Created.
    ///      1: Success.
    /// </returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_Create(string config);

    /// <summary>
    /// Release SoundSystem.
    /// </summary>
    [DllImport("sdlib_android")]
    public static extern void SdSoundSystem_Release();

    /// <summary>
    /// Suspend.
    /// </summary>
    /// <returns>
    ///    1: Success
    ///    0: Already Suspended
    ///   -1: No Initialized
    ///   -2: Failed
    /// </returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_Suspend();

    /// <summary>
    /// Resume.
    /// </summary>
    /// <returns>
    ///    1: Success
    ///    0: NoSuspended
    ///   -1: No Initialized
    ///   -2: Failed
    /// </returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_Resume();

    ///////////////////////////////////////////////////////////
    // BankControl.

    /// <summary>
    /// Add Data.
    /// </summary>
    /// <param name="akb"></param>
    /// <returns>
    /// BankID.
    /// 
    ///  1以上 : BankID.
    ///  0以下 : エラー.
    ///
    ///   0: INVALID_BANK_ID
    ///  -1: Invalid arg.
    ///  -2: Failed load AKB.
    /// </returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_AddData(IntPtr akb);

    /// <summary>
    /// Stream再生用にAKBを追加します.
    /// 
    /// 指定されたAKBの内容を格納して、そのBankIDを発行しますが、音声データは含まれません。
    /// </summary>
    /// <param name="akbpath"></param>
    /// <returns>
    /// BankID.
    /// 
    /// 1以上 : BankID.
    /// 0以下 : エラー.
    ///
    ///   0: INVALID_BANK_ID
    ///  -1: Invalid arg.
    ///  -2: Failed load AKB.
    /// </returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_AddStreamDataFromPath(string akbpath);

    /// <summary>
    /// Remove Data.
    /// </summary>
    /// <param name="bankID"></param>
    /// <returns>
    ///    1: Success.
    ///    0: Already Removed. 
    ///   -1: Invalid arg.
    ///   -2: Failed BankID.
    /// </returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_RemoveData(int bankID);

    ///////////////////////////////////////////////////////////
    // SoundControl.

    /// <summary>
    /// Create Sound.
    /// </summary>
    /// <param name="soundIndex">
    /// AWBのアイテムに対する連番(0始まり)
    /// Cue名で再生したい場合は、AKBに格納されているCueリストを使用してください
    /// </param>
    /// <returns>
    /// SoundID.
    /// 
    ///  1以上 : SoundID.
    ///  0以下 : エラー.
    ///
    ///   0: INVALID_SOUND_ID
    ///  -1: Invalid arg.
    ///  -2: Failed play.
    /// </returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_CreateSound(int bankID, int soundIndex);

    /// <summary>
    /// Start.
    /// </summary>
    /// <param name="soundID"></param>
    /// <param name="transTimeMSec"></param>
    /// <returns>
    ///    1: Success.
    ///   -1: Invalid arg.
    /// </returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_SoundCtrl_Start(
        int soundID, int transTimeMSec);

    /// <summary>
    /// Start Fade in.
    /// </summary>
    /// <param name="soundID"></param>
    /// <param name="transTimeMSec"></param>
    /// <param name="initVolume"></param>
    /// <param name="targetVolume"></param>
    /// <param name="offsetTimeMSec"></param>
    /// <returns>
    ///    1: Success.
    ///   -1: Invalid arg.
    /// </returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_SoundCtrl_StartFadeIn(
        int soundID, int transTimeMSec, float initVolume, float targetVolume, int offsetTimeMSec);

    /// <summary>
    /// Stop.
    /// </summary>
    /// <param name="soundID"></param>
    /// <param name="transTimeMSec"></param>
    [DllImport("sdlib_android")]
    public static extern void SdSoundSystem_SoundCtrl_Stop(
        int soundID, int transTimeMSec);

    /// <summary>
    /// Is Exist.
    /// 
    /// 正常に動作しているかは別で判定.
    /// </summary>
    /// <param name="soundID"></param>
    /// <returns>
    ///   0: Not Play.
    ///   1: Playiong.
    ///  -1: Invalid arg.
    /// </returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_SoundCtrl_IsExist(int soundID);

    /// <summary>
    /// Set Pause.
    /// </summary>
    /// <param name="soundID"></param>
    /// <param name="pauseOn"></param>
    /// <param name="transTimeMSec"></param>
    [DllImport("sdlib_android")]
    public static extern void SdSoundSystem_SoundCtrl_SetPause(
        int soundID, int pauseOn, int transTimeMSec);

    /// <summary>
    /// Is Paused.
    /// </summary>
    /// <param name="soundID"></param>
    /// <returns>
    ///     0: Pausing.
    ///     1: Non Pauseing.
    ///    -1: Invalid arg.
    /// </returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_SoundCtrl_IsPaused(int soundID);

    /// <summary>
    /// Set Volume.
    /// </summary>
    /// <param name="soundID"></param>
    /// <param name="volume"></param>
    /// <param name="transTimeMSec"></param>
    [DllImport("sdlib_android")]
    public static extern void SdSoundSystem_SoundCtrl_SetVolume(
        int soundID, float volume, int transTimeMSec);

    /// <summary>
    /// Get Volume.
    /// </summary>
    /// <param name="soundID"></param>
    /// <returns>
    ///     [0 〜]: Volume.
    ///     [-1]:   Invalid soundID or Failed.
    /// </returns>
    [DllImport("sdlib_android")]
    public static extern float SdSoundSystem_SoundCtrl_GetVolume(int soundID);

    /// <summary>
    /// Set Pitch.
    /// </summary>
    /// <param name="soundID"></param>
    /// <param name="pitch"></param>
    /// <param name="transTimeMSec"></param>
    [DllImport("sdlib_android")]
    public static extern void SdSoundSystem_SoundCtrl_SetPitch(
        int soundID, float pitch, int transTimeMSec);

    /// <summary>
    /// Set Panning.
    /// </summary>
    /// <param name="soundID"></param>
    /// <param name="panning"></param>
    /// <param name="transTimeMSec"></param>
    [DllImport("sdlib_android")]
    public static extern void SdSoundSystem_SoundCtrl_SetPanning(
        int soundID, float panning, int transTimeMSec);

    /// <summary>
    /// Get Is Loop.
    /// </summary>
    /// <param name="bankID"></param>
    /// <param name="soundID"></param>
    /// <returns>
    /// -1: Invalid.
    ///  0: None Loop.
    ///  1: Loop.
    /// </returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_BankCtrl_IsLoop(int bankID, int soundID);

    ///////////////////////////////////////////////////////////
    // Functions for running on iOS.

    /// <summary>
    /// for running on iOS.
    /// </summary>
    /// <param name="scdPath"></param>
    /// <returns></returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_AddStreamDataFromFile(string scdPath);

    /// <summary>
    /// for running on Unity5 for Android.
    /// </summary>
    /// <param name="assetMgr"></param>
    /// <returns></returns>
    [DllImport("sdlib_android")]
    public static extern int SdSoundSystem_SetAssetManagerFromJava(IntPtr assetMgr);
}
