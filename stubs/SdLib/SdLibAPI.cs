// Stands in for the native sound library "sdlib_android" (SdLibAPI, the P/Invoke binding that
// 001_SELLEVIK/src/SdLibAPI.cs declares): a plain stand-in that plays nothing. It keeps the sounds
// made from a bank, their volume and pause, until they are stopped. Compiled with the game.
using System.Collections.Generic;

internal sealed class SdLibAPI
{
    sealed class Sound { public float Volume; public bool Paused; }

    static readonly Dictionary<int, Sound> sounds_ = new Dictionary<int, Sound>();
    static int next_sound_id_ = 1;

    /// <returns>the new sound's id; 0 for an invalid bank</returns>
    public static int SdSoundSystem_CreateSound(int bankID, int soundIndex)
    {
        if (bankID <= 0)
        {
            return 0;
        }
        lock (sounds_)
        {
            sounds_[next_sound_id_] = new Sound { Volume = 1f };
            return next_sound_id_++;
        }
    }

    static Sound Find(int soundID)
    {
        lock (sounds_) { return sounds_.TryGetValue(soundID, out var sound) ? sound : null; }
    }

    /// <returns>1, or -1 for an unknown sound</returns>
    public static int SdSoundSystem_SoundCtrl_StartFadeIn(int soundID, int transTimeMSec, float initVolume, float targetVolume, int offsetTimeMSec)
    {
        var sound = Find(soundID);
        if (sound == null)
        {
            return -1;
        }
        sound.Volume = targetVolume;
        return 1;
    }

    public static void SdSoundSystem_SoundCtrl_Stop(int soundID, int transTimeMSec)
    {
        lock (sounds_) { sounds_.Remove(soundID); }
    }

    /// <returns>1 while the sound is kept, else 0</returns>
    public static int SdSoundSystem_SoundCtrl_IsExist(int soundID)
    {
        return Find(soundID) != null ? 1 : 0;
    }

    public static void SdSoundSystem_SoundCtrl_SetPause(int soundID, int pauseOn, int transTimeMSec)
    {
        var sound = Find(soundID);
        if (sound != null)
        {
            sound.Paused = pauseOn != 0;
        }
    }

    /// <returns>1 while paused, 0 while not (as the controller reads it), -1 for an unknown sound</returns>
    public static int SdSoundSystem_SoundCtrl_IsPaused(int soundID)
    {
        var sound = Find(soundID);
        return sound == null ? -1 : sound.Paused ? 1 : 0;
    }

    public static void SdSoundSystem_SoundCtrl_SetVolume(int soundID, float volume, int transTimeMSec)
    {
        var sound = Find(soundID);
        if (sound != null)
        {
            sound.Volume = volume;
        }
    }
}
