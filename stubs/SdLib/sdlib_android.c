/* Stand-in for the native sound library sdlib_android that the game calls through SdLibAPI (P/Invoke).
   Not rebuilt: there is no sound device. The system is created, suspended and resumed; banks added get ids;
   no sound can be made (CreateSound answers 0, the library's "no sound"), so nothing exists, plays or loops. */
static int created, suspended, next_bank = 1;

int SdSoundSystem_Create(const char *config) { if (!config) return -1; if (created) return 0; created = 1; return 1; }
void SdSoundSystem_Release(void) { created = 0; suspended = 0; }
int SdSoundSystem_Suspend(void) { if (!created) return -1; if (suspended) return 0; suspended = 1; return 1; }
int SdSoundSystem_Resume(void) { if (!created) return -1; if (!suspended) return 0; suspended = 0; return 1; }
int SdSoundSystem_AddData(void *akb) { return akb ? next_bank++ : 0; }
int SdSoundSystem_AddStreamDataFromPath(const char *path) { return path ? next_bank++ : 0; }
int SdSoundSystem_AddStreamDataFromFile(const char *path) { return path ? next_bank++ : 0; }
int SdSoundSystem_RemoveData(int bank) { return bank > 0 && bank < next_bank ? 1 : -1; }
int SdSoundSystem_CreateSound(int bank, int index) { return 0; }
int SdSoundSystem_SoundCtrl_Start(int sound, int msec) { return -1; }
int SdSoundSystem_SoundCtrl_StartFadeIn(int sound, int msec, float from, float to, int offset) { return -1; }
void SdSoundSystem_SoundCtrl_Stop(int sound, int msec) { }
int SdSoundSystem_SoundCtrl_IsExist(int sound) { return 0; }
void SdSoundSystem_SoundCtrl_SetPause(int sound, int on, int msec) { }
int SdSoundSystem_SoundCtrl_IsPaused(int sound) { return 0; }
void SdSoundSystem_SoundCtrl_SetVolume(int sound, float volume, int msec) { }
float SdSoundSystem_SoundCtrl_GetVolume(int sound) { return 0.0f; }
void SdSoundSystem_SoundCtrl_SetPitch(int sound, float pitch, int msec) { }
void SdSoundSystem_SoundCtrl_SetPanning(int sound, float panning, int msec) { }
int SdSoundSystem_BankCtrl_IsLoop(int bank, int sound) { return 0; }
int SdSoundSystem_SetAssetManagerFromJava(void *mgr) { return 1; }
