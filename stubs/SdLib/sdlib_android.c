/* Stand-in for the native sound library "sdlib_android" that SdLibAPI calls (a sound device: not rebuilt).
   It has no audio output: the system and its banks are accepted, no sound is ever made
   (CreateSound answers 0, which CpAudioController takes as "no sound"), and the sound controls do nothing. */
static int created_, next_bank_ = 1;

int SdSoundSystem_Create(const char *config) { if (created_) return 0; created_ = 1; return 1; }
void SdSoundSystem_Release(void) { created_ = 0; }
int SdSoundSystem_Suspend(void) { return 1; }
int SdSoundSystem_Resume(void) { return 1; }
int SdSoundSystem_AddData(void *akb) { return akb ? next_bank_++ : 0; }
int SdSoundSystem_AddStreamDataFromPath(const char *akbpath) { return akbpath ? next_bank_++ : 0; }
int SdSoundSystem_AddStreamDataFromFile(const char *scdPath) { return scdPath ? next_bank_++ : 0; }
int SdSoundSystem_RemoveData(int bankID) { return 1; }
int SdSoundSystem_SetAssetManagerFromJava(void *assetMgr) { return 1; }
int SdSoundSystem_CreateSound(int bankID, int soundIndex) { return 0; }
int SdSoundSystem_SoundCtrl_Start(int soundID, int transTimeMSec) { return 0; }
int SdSoundSystem_SoundCtrl_StartFadeIn(int soundID, int transTimeMSec, float initVolume, float targetVolume, int offsetTimeMSec) { return 0; }
void SdSoundSystem_SoundCtrl_Stop(int soundID, int transTimeMSec) { }
int SdSoundSystem_SoundCtrl_IsExist(int soundID) { return 0; }
void SdSoundSystem_SoundCtrl_SetPause(int soundID, int pause, int transTimeMSec) { }
int SdSoundSystem_SoundCtrl_IsPaused(int soundID) { return 0; }
void SdSoundSystem_SoundCtrl_SetVolume(int soundID, float volume, int transTimeMSec) { }
float SdSoundSystem_SoundCtrl_GetVolume(int soundID) { return 0.0f; }
void SdSoundSystem_SoundCtrl_SetPitch(int soundID, float pitch, int transTimeMSec) { }
void SdSoundSystem_SoundCtrl_SetPanning(int soundID, float panning, int transTimeMSec) { }
int SdSoundSystem_BankCtrl_IsLoop(int bankID, int soundID) { return 0; }
