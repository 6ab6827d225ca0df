/*
 * Registers a Lua module that lets scene scripts drive the adventure scene controller component.
 * OpenLib builds one table of named wrapper functions, makes that table its own __index, and
 * leaves it on the stack for the caller. Scripts get a controller in one of two ways: New adds the
 * component to a GameObject, and GetComponent finds one already there. Both push the controller
 * tagged with the module name, so later colon calls reach these wrappers. Each instance wrapper
 * checks that slot 1 is a table, unwraps the controller from it, converts the later slots to C#
 * values in slot order and forwards them. Results come back as booleans, integers, numbers,
 * strings or nil, as wrapped GameObjects, or as array elements spread over several return values.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Graphic;
using UniLua;
using UnityEngine;
using SELLEVIK.Chopin.Script;

/// <summary>
/// Lua binding that exposes the scene controller's instance methods to scene scripts under the
/// module name returned by Name. Every wrapper reads its arguments off the Lua stack, clears the
/// stack, calls the controller and pushes any result.
/// </summary>
public sealed class LuaBind_CpAdventureControler : SELLEVIK.Chopin.Script.ICpLuaModule
{
	/// <summary>
	/// This name is both the Lua module name and the type tag passed to PushInstance in __New and
	/// __GetComponent, so these strings must stay identical.
	/// </summary>
	public string Name {get {return "CpAdventureControler";}}
	/// <summary>
	/// Reports the C# type wrapped by this module. It is the same type that __New adds to a
	/// GameObject and that __GetComponent looks up.
	/// </summary>
	public System.Type OriginalType {get {return typeof(SELLEVIK.Chopin.CpAdventureControler);}}
	
	/// <summary>
	/// Builds the module table from the name/function pairs. The stack grows by exactly one value,
	/// that table, which matches the 1 returned to the caller.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		// The left string is the name scripts call. It can differ from the C# wrapper, for example
		// "SetSpeakerNameActive" maps to _m_SetSpeakerActive_8_, so renaming one side does not
		// rename the other.
		NameFuncPair[] extensionMethods = new NameFuncPair[]
		{
			new NameFuncPair("Initialize", _m_Initialize_0_),
			new NameFuncPair("Ready", _m_Ready_1_),
			new NameFuncPair("Finish", _m_Finish_2_),
			new NameFuncPair("OnTapBtnCallback", _m_OnTapBtnCallback_3_),
			new NameFuncPair("OpenMessageWindow", _m_OpenMessageWindow_4_),
			new NameFuncPair("CloseMessageWindow", _m_CloseMessageWindow_5_),
			new NameFuncPair("SetActiveMessageWindow", _m_SetActiveMessageWindow_6_),
			new NameFuncPair("SetSpeakerName", _m_SetSpeakerName_7_),
			new NameFuncPair("SetSpeakerNameActive", _m_SetSpeakerActive_8_),
			new NameFuncPair("AddMessage", _m_AddMessage_9_),
			new NameFuncPair("SetMessage", _m_SetMessage_10_),
			new NameFuncPair("SetActiveMessage", _m_SetActiveMessage_11_),
			new NameFuncPair("IsClick", _m_IsClick_12_),
			new NameFuncPair("SetSkipBtnActive", _m_SetSkipBtnActive_13_),
			new NameFuncPair("OffClick", _m_OffClick_14_),
			new NameFuncPair("SetActiveIconEjection", _m_SetActiveIconEjection_15_),
			new NameFuncPair("CreateMapModel", _m_CreateMapModel_16_),
			new NameFuncPair("GetMapModel", _m_GetMapModel_17_),
			new NameFuncPair("ChangeMapModel", _m_ChangeMapModel_18_),
			new NameFuncPair("IsLoadingMap", _m_IsLoadingMap_19_),
			new NameFuncPair("GetUserName", _m_GetUserName_20_),
			new NameFuncPair("LoadUserModel", _m_LoadUserModel_21_),
			new NameFuncPair("LoadUserWeaponIdleClip", _m_LoadUserWeaponIdleClip_22_),
			new NameFuncPair("LoadUserWeaponAttackClip", _m_LoadUserWeaponAttackClip_23_),
			new NameFuncPair("GetMotionBaseType", _m_GetMotionBaseType_24_),
			new NameFuncPair("GetUserWeaponKind", _m_GetUserWeaponKind_25_),
			new NameFuncPair("GetUserModel", _m_GetUserModel_26_),
			new NameFuncPair("IsLoadingUserModel", _m_IsLoadingUserModel_27_),
			new NameFuncPair("AnimateUser", _m_AnimateUser_28_),
			new NameFuncPair("AnimateWeaponIdleUser", _m_AnimateWeaponIdleUser_29_),
			new NameFuncPair("AnimateWeaponAttackUser", _m_AnimateWeaponAttackUser_30_),
			new NameFuncPair("CancelAnimateUser", _m_CancelAnimateUser_31_),
			new NameFuncPair("IsAnimatingUser", _m_IsAnimatingUser_32_),
			new NameFuncPair("SetUserWeaponActive", _m_SetUserWeaponActive_33_),
			new NameFuncPair("GetUserModelTribe", _m_GetUserModelTribe_34_),
			new NameFuncPair("GetUserMotionId", _m_GetUserMotionId_35_),
			new NameFuncPair("SetCharacterMotionSpeed", _m_SetCharacterMotionSpeed_36_),
			new NameFuncPair("SetUserCharacterMotionSpeed", _m_SetUserCharacterMotionSpeed_37_),
			new NameFuncPair("UserCharacterSePlay", _m_UserCharacterSePlay_38_),
			new NameFuncPair("UserCharacterSeStop", _m_UserCharacterSeStop_39_),
			new NameFuncPair("GetNpcName", _m_GetNpcName_40_),
			new NameFuncPair("SetBounds", _m_SetBounds_41_),
			new NameFuncPair("ChangeBoundsSize", _m_ChangeBoundsSize_42_),
			new NameFuncPair("ClearBounds", _m_ClearBounds_43_),
			new NameFuncPair("LoadNpcModel", _m_LoadNpcModel_44_),
			new NameFuncPair("LoadNpcModelLow", _m_LoadNpcModelLow_45_),
			new NameFuncPair("GetNpcModel", _m_GetNpcModel_46_),
			new NameFuncPair("IsLoadingNpcModel", _m_IsLoadingNpcModel_47_),
			new NameFuncPair("AnimateNpc", _m_AnimateNpc_48_),
			new NameFuncPair("ListAnimateNpc", _m_ListAnimateNpc_49_),
			new NameFuncPair("CancelAnimateNpc", _m_CancelAnimateNpc_50_),
			new NameFuncPair("IsAnimatingNpc", _m_IsAnimatingNpc_51_),
			new NameFuncPair("SetNpcWeaponActive", _m_SetNpcWeaponActive_52_),
			new NameFuncPair("NpcCharacterSePlay", _m_NpcCharacterSePlay_53_),
			new NameFuncPair("NpcCharacterSeStop", _m_NpcCharacterSeStop_54_),
			new NameFuncPair("LoadNpcWeaponIdleClip", _m_LoadNpcWeaponIdleClip_55_),
			new NameFuncPair("LoadNpcWeaponAttackClip", _m_LoadNpcWeaponAttackClip_56_),
			new NameFuncPair("LoadNpcIdleAnimation", _m_LoadNpcIdleAnimation_57_),
			new NameFuncPair("GetNpcWeaponKind", _m_GetNpcWeaponKind_58_),
			new NameFuncPair("AnimateWeaponIdleNpc", _m_AnimateWeaponIdleNpc_59_),
			new NameFuncPair("AnimateWeaponAttackNpc", _m_AnimateWeaponAttackNpc_60_),
			new NameFuncPair("LoadTalkThumbnail", _m_LoadTalkThumbnail_61_),
			new NameFuncPair("ShowTalkThumbnail", _m_ShowTalkThumbnail_62_),
			new NameFuncPair("IsTalkThumbnailLoading", _m_IsTalkThumbnailLoading_63_),
			new NameFuncPair("GetEnemyName", _m_GetEnemyName_64_),
			new NameFuncPair("LoadEnemyModel", _m_LoadEnemyModel_65_),
			new NameFuncPair("GetEnemyModel", _m_GetEnemyModel_66_),
			new NameFuncPair("IsLoadingEnemyModel", _m_IsLoadingEnemyModel_67_),
			new NameFuncPair("AnimateEnemy", _m_AnimateEnemy_68_),
			new NameFuncPair("CancelAnimateEnemy", _m_CancelAnimateEnemy_69_),
			new NameFuncPair("AttachADVEnemyShader", _m_AttachADVEnemyShader_70_),
			new NameFuncPair("ResetEnemyShader", _m_ResetEnemyShader_71_),
			new NameFuncPair("ShadowSetActive", _m_ShadowSetActive_72_),
			new NameFuncPair("SetShadowOffsetY", _m_SetShadowOffsetY_73_),
			new NameFuncPair("SetShodowScale", _m_SetShodowScale_74_),
			new NameFuncPair("GetPositionToFindChild", _m_GetPositionToFindChild_75_),
			new NameFuncPair("DestroyAllCharacter", _m_DestroyAllCharacter_76_),
			new NameFuncPair("DestroyAllMap", _m_DestroyAllMap_77_),
			new NameFuncPair("FadeChangeColor", _m_FadeChangeColor_78_),
			new NameFuncPair("FadeUnderLyaerChangeColor", _m_FadeUnderLyaerChangeColor_79_),
			new NameFuncPair("SetParent", _m_SetParent_80_),
			new NameFuncPair("ReSetParent", _m_ReSetParent_81_),
			new NameFuncPair("SetWorldPosition", _m_SetWorldPosition_82_),
			new NameFuncPair("SetLocalPosition", _m_SetLocalPosition_83_),
			new NameFuncPair("CameraShake", _m_CameraShake_84_),
			new NameFuncPair("CameraPan", _m_CameraPan_85_),
			new NameFuncPair("CameraTilt", _m_CameraTilt_86_),
			new NameFuncPair("CameraZRotate", _m_CameraZRotate_87_),
			new NameFuncPair("CameraTargetLookRotate", _m_CameraTargetLookRotate_88_),
			new NameFuncPair("CameraMotionStop", _m_CameraMotionStop_89_),
			new NameFuncPair("GetDistance", _m_GetDistance_90_),
			new NameFuncPair("CameraFieldOfViewDefault", _m_CameraFeildOfViewDefault_91_),
			new NameFuncPair("CameraFieldOfViewSet", _m_CameraFeildOfViewSet_92_),
			new NameFuncPair("SetCameraFieldOfView", _m_SetCameraFeildOfView_93_),
			new NameFuncPair("CameraLoadAnimation", _m_CameraLoadAnimation_94_),
			new NameFuncPair("CameraPlayAnimation", _m_CameraPlayAnimation_95_),
			new NameFuncPair("CameraStopAnimation", _m_CameraStopAnimation_96_),
			new NameFuncPair("CameraPauseAnimation", _m_CameraPauseAnimation_97_),
			new NameFuncPair("CameraRizumuAnimation", _m_CameraRizumuAnimation_98_),
			new NameFuncPair("CameraResetAnimation", _m_CameraResetAnimation_99_),
			new NameFuncPair("CameraSetBackGroundColor", _m_CameraSetBackGroundColor_100_),
			new NameFuncPair("LoadEffect", _m_LoadEffect_101_),
			new NameFuncPair("EffectSetPosition", _m_EffectSetPosition_102_),
			new NameFuncPair("EffectSetScale", _m_EffectSetScale_103_),
			new NameFuncPair("EffectSetRotation", _m_EffectSetRotation_104_),
			new NameFuncPair("PlayEffect", _m_PlayEffect_105_),
			new NameFuncPair("HideEffect", _m_HideEffect_106_),
			new NameFuncPair("SetEffectColor", _m_SetEffectColor_107_),
			new NameFuncPair("MoveTo3dEffect", _m_MoveTo3dEffect_108_),
			new NameFuncPair("EffectColorMotion", _m_EffectColorMotion_109_),
			new NameFuncPair("IsLoadingEffect", _m_IsLoadingEffect_110_),
			new NameFuncPair("SetEffectSpeed", _m_SetEffectSpeed_111_),
			new NameFuncPair("ShowEmotion", _m_ShowEmotion_112_),
			new NameFuncPair("ShowEmotionSetPosition", _m_ShowEmotionSetPosition_113_),
			new NameFuncPair("HideEmotion", _m_HideEmotion_114_),
			new NameFuncPair("LoadImage", _m_LoadImage_115_),
			new NameFuncPair("IsLoadingImage", _m_IsLoadingImage_116_),
			new NameFuncPair("ShowImage", _m_ShowImage_117_),
			new NameFuncPair("HideImage", _m_HideImage_118_),
			new NameFuncPair("ChangeImageColorMotion", _m_ChangeImageColorMotion_119_),
			new NameFuncPair("ChangeImagePositionMotion", _m_ChangeImagePositionMotion_120_),
			new NameFuncPair("SetScaleScreenWidthRatio", _m_SetScaleScreenWidthRatio_121_),
			new NameFuncPair("SetAreaText", _m_SetAreaText_122_),
			new NameFuncPair("ShowAreaText", _m_ShowAreaText_123_),
			new NameFuncPair("HideAreaText", _m_HideAreaText_124_),
			new NameFuncPair("SetAdvCallbackWait", _m_SetAdvCallbackWait_125_),
			new NameFuncPair("CancelAdvCallbackWait", _m_CancelAdvCallbackWait_126_),
			new NameFuncPair("MoveTo", _m_MoveTo_127_),
			new NameFuncPair("MoveStop", _m_MoveStop_128_),
			new NameFuncPair("RotateTo", _m_RotateTo_129_),
			new NameFuncPair("RotateStop", _m_RotateStop_130_),
			new NameFuncPair("ScaleTo", _m_ScaleTo_131_),
			new NameFuncPair("ScaleStop", _m_ScaleStop_132_),
			new NameFuncPair("LoadUiStatus", _m_LoadUiStatus_133_),
			new NameFuncPair("IsLoadingUiStatus", _m_IsLoadingUiStatus_134_),
			new NameFuncPair("ShowUiStatusId", _m_ShowUiStatusId_135_),
			new NameFuncPair("ShowUiStatusText", _m_ShowUiStatusText_136_),
			new NameFuncPair("HideUiStatus", _m_HideUiStatus_137_),
			new NameFuncPair("TextCheckInterdiction", _m_TextCheckInterdiction_138_),
			new NameFuncPair("SetupJobPopupIcon", _m_SetupJobPopupIcon_139_),
			new NameFuncPair("IsLoadEndJobPopupIcon", _m_IsLoadEndJobPopupIcon_140_),
			new NameFuncPair("ShowJobPopupIcon", _m_ShowJobPopupIcon_141_),
			new NameFuncPair("HideJobPopupIcon", _m_HideJobPopupIcon_142_),
			new NameFuncPair("IsPlayEnd", _m_IsPlayEnd_143_),
			new NameFuncPair("GetJobPopupIconShowFlag", _m_GetJobPopupIconShowFlag_144_),
			new NameFuncPair("MonologueSetBg", _m_MonologueSetBg_145_),
			new NameFuncPair("MonologueSetBgSizeRatio", _m_MonologueSetBgSizeRatio_146_),
			new NameFuncPair("MonologueAddTextData", _m_MonologueAddTextData_147_),
			new NameFuncPair("MonologuePlay", _m_MonologuePlay_148_),
			new NameFuncPair("IsMonologuePlaying", _m_IsMonologuePlaying_149_),
			new NameFuncPair("IsLoadingMonologueBg", _m_IsLoadingMonologueBg_150_),
			new NameFuncPair("LoadMovie", _m_LoadMovie_151_),
			new NameFuncPair("LoadMovieWithBgm", _m_LoadMovieWithBgm_152_),
			new NameFuncPair("IsMovieReady", _m_IsMovieReady_153_),
			new NameFuncPair("PlayMovie", _m_PlayMovie_154_),
			new NameFuncPair("IsPlayMovie", _m_IsPlayMovie_155_),
			new NameFuncPair("LoadScoreUI", _m_LoadScoreUI_156_),
			new NameFuncPair("StartScoreUI", _m_StartScoreUI_157_),
			new NameFuncPair("IsScoreUIFinish", _m_IsScoreUIFinish_158_),
			new NameFuncPair("SetBackGround", _m_SetBackGround_159_),
			// property "Canvas" {
			new NameFuncPair("Set_Canvas", _m_Set_Canvas_160_),
			// } property "Canvas" 
			// property "BgCanvas" {
			new NameFuncPair("Set_BgCanvas", _m_Set_BgCanvas_161_),
			// } property "BgCanvas" 
			// property "ImageEffect" {
			new NameFuncPair("Get_ImageEffect", _m_Get_ImageEffect_162_),
			// } property "ImageEffect" 
			// property "AdventureCamera" {
			new NameFuncPair("Get_AdventureCamera", _m_Get_AdventureCamera_164_),
			// } property "AdventureCamera" 
			new NameFuncPair("New", __New),
			new NameFuncPair("GetComponent", __GetComponent),
		};

		// open lib method
		lua.L_NewLib(extensionMethods);
		// The library table is duplicated so it can be stored as its own "__index". A table with
		// this metatable then finds every method here by ordinary field lookup.
		lua.PushValue(-1);
		// SetField pops the duplicated copy and stores it as table.__index. The original library
		// table stays on top of the stack.
		lua.SetField(-2, "__index");
		// One value, the library table, is left on the stack for the caller.
		return 1;
	}

	/// <summary>
	/// Lua-side constructor. Argument 1 must be a GameObject. A new controller component is added
	/// to it and pushed back to the script.
	/// </summary>
	private static int __New(ILuaState lua)
	{
		// With "as", a non-GameObject argument becomes null, and AddComponent then fails on that
		// null reference.
		GameObject gameObject = lua.ToObject(1) as GameObject;
		// AddComponent is called without first looking for an existing controller on the
		// GameObject, unlike __GetComponent.
		SELLEVIK.Chopin.CpAdventureControler obj = gameObject.AddComponent<SELLEVIK.Chopin.CpAdventureControler>();
		// The type tag must match Name so the pushed instance resolves its methods through this
		// table.
		CpLuaStackControl.PushInstance(lua, "CpAdventureControler", obj);

		// The GameObject argument is still in slot 1. Returning 1 makes Lua take only the topmost
		// value, which is the pushed controller.
		return 1;
	}

	/// <summary>
	/// Looks up an existing controller on the GameObject at argument 1 instead of adding one. A
	/// second call returns the same component rather than creating another.
	/// </summary>
	public static int __GetComponent(ILuaState lua)
	{
		GameObject gameObject = lua.ToObject(1) as GameObject;
		// GetComponent gives null when the GameObject has no controller, and that null goes
		// straight to PushInstance.
		SELLEVIK.Chopin.CpAdventureControler obj = gameObject.GetComponent<SELLEVIK.Chopin.CpAdventureControler>();
		// The same tag as in __New, so both ways of getting a controller give scripts the same
		// method set.
		CpLuaStackControl.PushInstance(lua, "CpAdventureControler", obj);

		// As in __New, the argument stays below the pushed instance, and only the top value is
		// handed back.
		return 1;
	}
        
    // Method[0]
    // Initialize
    private static CSharpFunctionDelegate _m_Initialize_0_ = Initialize;

    /// <summary>
    /// Takes only self. A call such as obj:Initialize(5) behaves like obj:Initialize(), because
    /// slots 2 and up are never read before the stack is cleared.
    /// </summary>
    private static int Initialize(ILuaState lua)
    {
		// Slot 1 must be the instance table, so scripts must use colon syntax (obj:Initialize()).
		// A dot call without self fails here with a Lua error instead of reaching C#.
		if (!lua.IsTable(1))
		{
			// L_Error raises the Lua error itself. Writing it as a return follows the usual Lua
			// C-API pattern. The message names the Lua-side function, so the failing call can be
			// found in the script.
			return lua.L_Error("Initialize is function not static.");
		}

		// The controller is unwrapped from the instance table in slot 1.
		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		// The stack is cleared only after all arguments are read. Any values pushed afterwards are
		// then the only ones on the stack, which matches the count this wrapper returns.
		lua.SetTop(0);

		// If slot 1 held a table that ToInstance could not turn into a controller, the as-cast
		// leaves csLuaSelf null, and this call then throws NullReferenceException.
		csLuaSelf.Initialize();
		// Zero return values, so the script receives nothing.
		return 0;
    }

    // Method[1]
    // Ready
    private static CSharpFunctionDelegate _m_Ready_1_ = Ready;

    /// <summary>
    /// Self-only wrapper. obj:Ready() and obj:Ready(1, 2) reach the controller the same way,
    /// because no slot past 1 is read.
    /// </summary>
    private static int Ready(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Ready is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		csLuaSelf.Ready();
		// Returning 0 means that local r = obj:Ready() leaves r as nil.
		return 0;
    }

    // Method[3]
    // Finish
    private static CSharpFunctionDelegate _m_Finish_2_ = Finish;

    /// <summary>
    /// Another self-only wrapper. Extra arguments are dropped by the SetTop(0) below without being
    /// converted.
    /// </summary>
    private static int Finish(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Finish is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		csLuaSelf.Finish();
		return 0;
    }

    // Method[9]
    // OnTapBtnCallback
    private static CSharpFunctionDelegate _m_OnTapBtnCallback_3_ = OnTapBtnCallback;

    /// <summary>
    /// Registered under the same name as the controller method, so a script calls
    /// obj:OnTapBtnCallback() with no arguments beyond self.
    /// </summary>
    private static int OnTapBtnCallback(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("OnTapBtnCallback is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		csLuaSelf.OnTapBtnCallback();
		return 0;
    }

    // Method[11]
    // OpenMessageWindow
    private static CSharpFunctionDelegate _m_OpenMessageWindow_4_ = OpenMessageWindow;

    /// <summary>
    /// Self-only. Nothing is checked beyond slot 1 being a table, so argument count mistakes in the
    /// script go unnoticed here.
    /// </summary>
    private static int OpenMessageWindow(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("OpenMessageWindow is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		csLuaSelf.OpenMessageWindow();
		return 0;
    }

    // Method[12]
    // CloseMessageWindow
    private static CSharpFunctionDelegate _m_CloseMessageWindow_5_ = CloseMessageWindow;

    /// <summary>
    /// Same shape as OpenMessageWindow: self in slot 1, no other arguments read, nothing returned.
    /// </summary>
    private static int CloseMessageWindow(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CloseMessageWindow is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		csLuaSelf.CloseMessageWindow();
		return 0;
    }

    // Method[14]
    // SetActiveMessageWindow
    private static CSharpFunctionDelegate _m_SetActiveMessageWindow_6_ = SetActiveMessageWindow;

    private static int SetActiveMessageWindow(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetActiveMessageWindow is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		// Lua truthiness applies here: only nil and false become false. A missing argument
		// therefore reads as false, and 0 or "" read as true.
		bool a0 = lua.ToBoolean(2);
		lua.SetTop(0);

		// For obj:SetActiveMessageWindow(true), slot 2 gives a0 = true. For
		// obj:SetActiveMessageWindow(), the controller receives false.
		csLuaSelf.SetActiveMessageWindow(a0);
		return 0;
    }

    // Method[15]
    // SetSpeakerName
    private static CSharpFunctionDelegate _m_SetSpeakerName_7_ = SetSpeakerName;

    private static int SetSpeakerName(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetSpeakerName is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		// A missing or nil argument arrives as null, not as an empty string.
		string a0 = lua.ToString(2);
		lua.SetTop(0);

		// For obj:SetSpeakerName("A"), a0 is "A". Because the string is copied into a C# value
		// first, clearing the stack does not affect it.
		csLuaSelf.SetSpeakerName(a0);
		return 0;
    }

    // Method[16]
    // SetSpeakerNameActive
    private static CSharpFunctionDelegate _m_SetSpeakerActive_8_ = SetSpeakerNameActive;

    /// <summary>
    /// Reached through the delegate field _m_SetSpeakerActive_8_, but this method and the
    /// controller method both carry the Lua-side name SetSpeakerNameActive.
    /// </summary>
    private static int SetSpeakerNameActive(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetSpeakerNameActive is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		bool a0 = lua.ToBoolean(2);
		lua.SetTop(0);

		// A single boolean from slot 2. For example, obj:SetSpeakerNameActive(false) passes false,
		// and so does leaving the argument out.
		csLuaSelf.SetSpeakerNameActive(a0);
		return 0;
    }

    // Method[17]
    // AddMessage
    private static CSharpFunctionDelegate _m_AddMessage_9_ = AddMessage;

    private static int AddMessage(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("AddMessage is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		string a0 = lua.ToString(2);
		lua.SetTop(0);

		// One string read from slot 2. A table or boolean in that slot is not a string or number,
		// so it also arrives as null.
		csLuaSelf.AddMessage(a0);
		return 0;
    }

    // Method[18]
    // SetMessage
    private static CSharpFunctionDelegate _m_SetMessage_10_ = SetMessage;

    private static int SetMessage(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetMessage is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		string a0 = lua.ToString(2);
		lua.SetTop(0);

		// Same argument shape as AddMessage: a single string in slot 2, with nothing returned to
		// the script.
		csLuaSelf.SetMessage(a0);
		return 0;
    }

    // Method[19]
    // SetActiveMessage
    private static CSharpFunctionDelegate _m_SetActiveMessage_11_ = SetActiveMessage;

    private static int SetActiveMessage(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetActiveMessage is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		bool a0 = lua.ToBoolean(2);
		lua.SetTop(0);

		// For obj:SetActiveMessage(1), the number 1 is truthy in Lua, so a0 is true. Only nil or
		// false give false.
		csLuaSelf.SetActiveMessage(a0);
		return 0;
    }

    // Method[20]
    // IsClick
    private static CSharpFunctionDelegate _m_IsClick_12_ = IsClick;

    private static int IsClick(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsClick is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// The boolean result is the single value returned to Lua.
		bool ret =csLuaSelf.IsClick();
		
		// PushBoolean gives the script true or false, never nil. A test such as if obj:IsClick()
		// then sees the controller's exact result.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[21]
    // SetSkipBtnActive
    private static CSharpFunctionDelegate _m_SetSkipBtnActive_13_ = SetSkipBtnActive;

    private static int SetSkipBtnActive(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetSkipBtnActive is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		bool a0 = lua.ToBoolean(2);
		lua.SetTop(0);

		// One flag from slot 2, passed as-is to the controller's SetSkipBtnActive.
		csLuaSelf.SetSkipBtnActive(a0);
		return 0;
    }

    // Method[23]
    // OffClick
    private static CSharpFunctionDelegate _m_OffClick_14_ = OffClick;

    private static int OffClick(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("OffClick is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Self-only wrapper with no return value. Any arguments after self are discarded unread.
		csLuaSelf.OffClick();
		return 0;
    }

    // Method[24]
    // SetActiveIconEjection
    private static CSharpFunctionDelegate _m_SetActiveIconEjection_15_ = SetActiveIconEjection;

    private static int SetActiveIconEjection(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetActiveIconEjection is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		bool a0 = lua.ToBoolean(2);
		lua.SetTop(0);

		// One flag from slot 2. obj:SetActiveIconEjection(nil) and obj:SetActiveIconEjection()
		// both pass false.
		csLuaSelf.SetActiveIconEjection(a0);
		return 0;
    }

    // Method[26]
    // CreateMapModel
    private static CSharpFunctionDelegate _m_CreateMapModel_16_ = CreateMapModel;

    private static int CreateMapModel(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CreateMapModel is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		// The table in slot 2 is converted before SetTop(0) clears it. Reading it after the clear
		// would see an empty stack.
		CpLuaTable a0 = CpLuaStackControl.ToTable(lua, 2);
		lua.SetTop(0);

		// The script passes a table literal, as in obj:CreateMapModel({ ... }). Which keys matter
		// is up to the controller, not this wrapper.
		csLuaSelf.CreateMapModel(a0);
		return 0;
    }

    // Method[27]
    // GetMapModel
    private static CSharpFunctionDelegate _m_GetMapModel_17_ = GetMapModel;

    private static int GetMapModel(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetMapModel is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		// Lua number-to-integer conversion applies. A non-numeric or missing argument yields 0, so
		// 0 is indistinguishable from "not given".
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// For obj:GetMapModel(2), a0 = 2, and the controller's result for that value is returned
		// as one wrapped value.
		CpLuaGameObject ret =csLuaSelf.GetMapModel(a0);
		
		// Map, user, NPC and enemy models are all pushed with the "UnityGameObject" tag, so
		// scripts reach them through that module's methods.
		CpLuaStackControl.PushInstance(lua, "UnityGameObject", ret);

		return 1;
    }

    // Method[28]
    // ChangeMapModel
    private static CSharpFunctionDelegate _m_ChangeMapModel_18_ = ChangeMapModel;

    private static int ChangeMapModel(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ChangeMapModel is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// A single integer from slot 2. For obj:ChangeMapModel(3), the controller receives 3.
		csLuaSelf.ChangeMapModel(a0);
		return 0;
    }

    // Method[29]
    // IsLoadingMap
    private static CSharpFunctionDelegate _m_IsLoadingMap_19_ = IsLoadingMap;

    private static int IsLoadingMap(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsLoadingMap is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		bool ret =csLuaSelf.IsLoadingMap();
		
		// Returns one boolean, the controller's IsLoadingMap result. There is no argument beyond
		// self.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[30]
    // GetUserName
    private static CSharpFunctionDelegate _m_GetUserName_20_ = GetUserName;

    private static int GetUserName(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetUserName is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// GetUserName takes no arguments, so anything after self is ignored.
		string ret =csLuaSelf.GetUserName();
		
		// A null string is pushed as nil, so scripts should test for nil, not "".
		if (ret == null)
		{
		   lua.PushNil();
		}
		else
		{
		   lua.PushString(ret);
		}

		// Both branches push exactly one value, so local name = obj:GetUserName() always assigns
		// either a string or nil.
		return 1;
    }

    // Method[31]
    // LoadUserModel
    private static CSharpFunctionDelegate _m_LoadUserModel_21_ = LoadUserModel;

    private static int LoadUserModel(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadUserModel is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		CpLuaTable a0 = CpLuaStackControl.ToTable(lua, 2);
		lua.SetTop(0);

		// One table argument in slot 2, converted to a CpLuaTable before the stack is cleared.
		csLuaSelf.LoadUserModel(a0);
		return 0;
    }

    // Method[32]
    // LoadUserWeaponIdleClip
    private static CSharpFunctionDelegate _m_LoadUserWeaponIdleClip_22_ = LoadUserWeaponIdleClip;

    private static int LoadUserWeaponIdleClip(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadUserWeaponIdleClip is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Self-only wrapper. The controller's LoadUserWeaponIdleClip takes no parameters and
		// returns nothing to Lua.
		csLuaSelf.LoadUserWeaponIdleClip();
		return 0;
    }

    // Method[33]
    // LoadUserWeaponAttackClip
    private static CSharpFunctionDelegate _m_LoadUserWeaponAttackClip_23_ = LoadUserWeaponAttackClip;

    private static int LoadUserWeaponAttackClip(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadUserWeaponAttackClip is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Same shape as LoadUserWeaponIdleClip: self only, nothing returned.
		csLuaSelf.LoadUserWeaponAttackClip();
		return 0;
    }

    // Method[34]
    // GetMotionBaseType
    private static CSharpFunctionDelegate _m_GetMotionBaseType_24_ = GetMotionBaseType;

    private static int GetMotionBaseType(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetMotionBaseType is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		int ret =csLuaSelf.GetMotionBaseType(a0);
		
		// For obj:GetMotionBaseType(4), a0 = 4, and the controller's int result comes back as a
		// single Lua integer.
		lua.PushInteger(ret);

		return 1;
    }

    // Method[35]
    // GetUserWeaponKind
    private static CSharpFunctionDelegate _m_GetUserWeaponKind_25_ = GetUserWeaponKind;

    private static int GetUserWeaponKind(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetUserWeaponKind is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		int ret =csLuaSelf.GetUserWeaponKind();
		
		// The result is pushed as a Lua integer. A returned 2 reaches the script as 2, with no
		// conversion to string or boolean.
		lua.PushInteger(ret);

		return 1;
    }

    // Method[38]
    // GetUserModel
    private static CSharpFunctionDelegate _m_GetUserModel_26_ = GetUserModel;

    private static int GetUserModel(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetUserModel is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		CpLuaGameObject ret =csLuaSelf.GetUserModel();
		
		// There is no null check here, unlike the string getters. How a null model appears in Lua
		// is left to PushInstance.
		CpLuaStackControl.PushInstance(lua, "UnityGameObject", ret);

		return 1;
    }

    // Method[39]
    // IsLoadingUserModel
    private static CSharpFunctionDelegate _m_IsLoadingUserModel_27_ = IsLoadingUserModel;

    private static int IsLoadingUserModel(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsLoadingUserModel is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		bool ret =csLuaSelf.IsLoadingUserModel();
		
		// One boolean back to the script, with no arguments read beyond self.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[40]
    // AnimateUser
    private static CSharpFunctionDelegate _m_AnimateUser_28_ = AnimateUser;

    private static int AnimateUser(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("AnimateUser is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		bool a1 = lua.ToBoolean(3);
		lua.SetTop(0);

		// obj:AnimateUser(7, true) passes a0 = 7 and a1 = true. Leaving out the second argument
		// passes false, and leaving out both passes 0 and false.
		csLuaSelf.AnimateUser(a0, a1);
		return 0;
    }

    // Method[41]
    // AnimateWeaponIdleUser
    private static CSharpFunctionDelegate _m_AnimateWeaponIdleUser_29_ = AnimateWeaponIdleUser;

    private static int AnimateWeaponIdleUser(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("AnimateWeaponIdleUser is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Self-only wrapper that forwards to AnimateWeaponIdleUser and returns nothing.
		csLuaSelf.AnimateWeaponIdleUser();
		return 0;
    }

    // Method[42]
    // AnimateWeaponAttackUser
    private static CSharpFunctionDelegate _m_AnimateWeaponAttackUser_30_ = AnimateWeaponAttackUser;

    private static int AnimateWeaponAttackUser(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("AnimateWeaponAttackUser is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Self-only, mirroring AnimateWeaponIdleUser for the attack variant.
		csLuaSelf.AnimateWeaponAttackUser();
		return 0;
    }

    // Method[43]
    // CancelAnimateUser
    private static CSharpFunctionDelegate _m_CancelAnimateUser_31_ = CancelAnimateUser;

    private static int CancelAnimateUser(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CancelAnimateUser is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// No arguments beyond self. The script gets no result back.
		csLuaSelf.CancelAnimateUser();
		return 0;
    }

    // Method[44]
    // IsAnimatingUser
    private static CSharpFunctionDelegate _m_IsAnimatingUser_32_ = IsAnimatingUser;

    private static int IsAnimatingUser(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsAnimatingUser is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		bool ret =csLuaSelf.IsAnimatingUser();
		
		// Returns one boolean from the controller's IsAnimatingUser, with no arguments read.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[45]
    // SetUserWeaponActive
    private static CSharpFunctionDelegate _m_SetUserWeaponActive_33_ = SetUserWeaponActive;

    private static int SetUserWeaponActive(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetUserWeaponActive is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		bool a0 = lua.ToBoolean(2);
		lua.SetTop(0);

		// One flag from slot 2. For obj:SetUserWeaponActive(true), a0 is true.
		csLuaSelf.SetUserWeaponActive(a0);
		return 0;
    }

    // Method[46]
    // GetUserModelTribe
    private static CSharpFunctionDelegate _m_GetUserModelTribe_34_ = GetUserModelTribe;

    private static int GetUserModelTribe(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetUserModelTribe is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		int ret =csLuaSelf.GetUserModelTribe();
		
		// The controller's int is pushed as a Lua integer, the only value returned.
		lua.PushInteger(ret);

		return 1;
    }

    // Method[47]
    // GetUserMotionId
    private static CSharpFunctionDelegate _m_GetUserMotionId_35_ = GetUserMotionId;

    private static int GetUserMotionId(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetUserMotionId is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// For obj:GetUserMotionId(5), a0 = 5, and the controller's int result is the one value
		// returned.
		int ret =csLuaSelf.GetUserMotionId(a0);
		
		lua.PushInteger(ret);

		return 1;
    }

    // Method[48]
    // SetCharacterMotionSpeed
    private static CSharpFunctionDelegate _m_SetCharacterMotionSpeed_36_ = SetCharacterMotionSpeed;

    private static int SetCharacterMotionSpeed(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetCharacterMotionSpeed is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		// The Lua number is a double and is narrowed to float. For example, 0.1 arrives as about
		// 0.100000001.
		float a0 = (float)lua.ToNumber(2);
		lua.SetTop(0);

		// A value beyond float range, such as 1e39, becomes positive infinity after the cast
		// instead of raising an error.
		csLuaSelf.SetCharacterMotionSpeed(a0);
		return 0;
    }

    // Method[49]
    // SetUserCharacterMotionSpeed
    private static CSharpFunctionDelegate _m_SetUserCharacterMotionSpeed_37_ = SetUserCharacterMotionSpeed;

    private static int SetUserCharacterMotionSpeed(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetUserCharacterMotionSpeed is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		lua.SetTop(0);

		// Same conversion as SetCharacterMotionSpeed. For obj:SetUserCharacterMotionSpeed(1.5), a0
		// is 1.5f, because 1.5 is exact in a float.
		csLuaSelf.SetUserCharacterMotionSpeed(a0);
		return 0;
    }

    // Method[50]
    // UserCharacterSePlay
    private static CSharpFunctionDelegate _m_UserCharacterSePlay_38_ = UserCharacterSePlay;

    private static int UserCharacterSePlay(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("UserCharacterSePlay is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		lua.SetTop(0);

		// obj:UserCharacterSePlay(3, {...}) gives a0 = 3 and a1 from the table in slot 3. The
		// integer must come before the table.
		csLuaSelf.UserCharacterSePlay(a0, a1);
		return 0;
    }

    // Method[51]
    // UserCharacterSeStop
    private static CSharpFunctionDelegate _m_UserCharacterSeStop_39_ = UserCharacterSeStop;

    private static int UserCharacterSeStop(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("UserCharacterSeStop is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// One integer from slot 2 is forwarded, and nothing is returned.
		csLuaSelf.UserCharacterSeStop(a0);
		return 0;
    }

    // Method[53]
    // GetNpcName
    private static CSharpFunctionDelegate _m_GetNpcName_40_ = GetNpcName;

    private static int GetNpcName(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetNpcName is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// For obj:GetNpcName(2), a0 = 2, and the controller's string for that value is returned,
		// or nil if it is null.
		string ret =csLuaSelf.GetNpcName(a0);
		
		if (ret == null)
		{
		   lua.PushNil();
		}
		else
		{
		   lua.PushString(ret);
		}

		// One value is returned on either branch of the null test.
		return 1;
    }

    // Method[54]
    // SetBounds
    private static CSharpFunctionDelegate _m_SetBounds_41_ = SetBounds;

    private static int SetBounds(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetBounds is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		// This is a direct cast, so an argument of another non-null type throws
		// InvalidCastException, while nil passes through as null.
		GameObject a0 = (GameObject)lua.ToObject(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		float a2 = (float)lua.ToNumber(4);
		lua.SetTop(0);

		// The arguments are GameObject, table and number in slots 2 to 4. Leaving out the number
		// passes 0f as a2.
		csLuaSelf.SetBounds(a0, a1, a2);
		return 0;
    }

    // Method[55]
    // ChangeBoundsSize
    private static CSharpFunctionDelegate _m_ChangeBoundsSize_42_ = ChangeBoundsSize;

    private static int ChangeBoundsSize(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ChangeBoundsSize is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		float a1 = (float)lua.ToNumber(3);
		lua.SetTop(0);

		// A GameObject in slot 2 and a number in slot 3. For obj:ChangeBoundsSize(go, 2), a1 is
		// 2f.
		csLuaSelf.ChangeBoundsSize(a0, a1);
		return 0;
    }

    // Method[56]
    // ClearBounds
    private static CSharpFunctionDelegate _m_ClearBounds_43_ = ClearBounds;

    private static int ClearBounds(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ClearBounds is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Self-only wrapper with no return value.
		csLuaSelf.ClearBounds();
		return 0;
    }

    // Method[60]
    // LoadNpcModel
    private static CSharpFunctionDelegate _m_LoadNpcModel_44_ = LoadNpcModel;

    private static int LoadNpcModel(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadNpcModel is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		lua.SetTop(0);

		// An integer in slot 2 and a table in slot 3. For obj:LoadNpcModel(4, {...}), a0 = 4.
		csLuaSelf.LoadNpcModel(a0, a1);
		return 0;
    }

    // Method[61]
    // LoadNpcModelLow
    private static CSharpFunctionDelegate _m_LoadNpcModelLow_45_ = LoadNpcModelLow;

    private static int LoadNpcModelLow(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadNpcModelLow is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		lua.SetTop(0);

		// Same argument shape as LoadNpcModel, forwarded to LoadNpcModelLow instead.
		csLuaSelf.LoadNpcModelLow(a0, a1);
		return 0;
    }

    // Method[62]
    // GetNpcModel
    private static CSharpFunctionDelegate _m_GetNpcModel_46_ = GetNpcModel;

    private static int GetNpcModel(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetNpcModel is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		CpLuaGameObject ret =csLuaSelf.GetNpcModel(a0);
		
		// For obj:GetNpcModel(1), a0 = 1, and the result is wrapped under the same tag as the map
		// and user models.
		CpLuaStackControl.PushInstance(lua, "UnityGameObject", ret);

		return 1;
    }

    // Method[63]
    // IsLoadingNpcModel
    private static CSharpFunctionDelegate _m_IsLoadingNpcModel_47_ = IsLoadingNpcModel;

    private static int IsLoadingNpcModel(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsLoadingNpcModel is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		bool ret =csLuaSelf.IsLoadingNpcModel(a0);
		
		// Unlike IsLoadingUserModel, this takes an integer in slot 2. The boolean answer is for
		// the value passed, for example 1 in obj:IsLoadingNpcModel(1).
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[64]
    // AnimateNpc
    private static CSharpFunctionDelegate _m_AnimateNpc_48_ = AnimateNpc;

    private static int AnimateNpc(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("AnimateNpc is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		int a1 = lua.ToInteger(3);
		bool a2 = lua.ToBoolean(4);
		lua.SetTop(0);

		// obj:AnimateNpc(1, 12, true) gives a0 = 1, a1 = 12 and a2 = true. The two integers are
		// read in slot order, so swapping them in the script swaps them here.
		csLuaSelf.AnimateNpc(a0, a1, a2);
		return 0;
    }

    // Method[65]
    // ListAnimateNpc
    private static CSharpFunctionDelegate _m_ListAnimateNpc_49_ = ListAnimateNpc;

    private static int ListAnimateNpc(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ListAnimateNpc is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		lua.SetTop(0);

		// An integer in slot 2 and a table in slot 3, both forwarded unchanged to ListAnimateNpc.
		csLuaSelf.ListAnimateNpc(a0, a1);
		return 0;
    }

    // Method[66]
    // CancelAnimateNpc
    private static CSharpFunctionDelegate _m_CancelAnimateNpc_50_ = CancelAnimateNpc;

    private static int CancelAnimateNpc(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CancelAnimateNpc is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// One integer from slot 2. For obj:CancelAnimateNpc(3), the controller receives 3.
		csLuaSelf.CancelAnimateNpc(a0);
		return 0;
    }

    // Method[67]
    // IsAnimatingNpc
    private static CSharpFunctionDelegate _m_IsAnimatingNpc_51_ = IsAnimatingNpc;

    private static int IsAnimatingNpc(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsAnimatingNpc is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		bool ret =csLuaSelf.IsAnimatingNpc(a0);
		
		// One integer in, one boolean out. The boolean is the controller's answer for that
		// integer.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[68]
    // SetNpcWeaponActive
    private static CSharpFunctionDelegate _m_SetNpcWeaponActive_52_ = SetNpcWeaponActive;

    private static int SetNpcWeaponActive(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetNpcWeaponActive is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		bool a1 = lua.ToBoolean(3);
		lua.SetTop(0);

		// obj:SetNpcWeaponActive(2, false) passes a0 = 2 and a1 = false. Leaving out the flag also
		// passes false.
		csLuaSelf.SetNpcWeaponActive(a0, a1);
		return 0;
    }

    // Method[69]
    // NpcCharacterSePlay
    private static CSharpFunctionDelegate _m_NpcCharacterSePlay_53_ = NpcCharacterSePlay;

    private static int NpcCharacterSePlay(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("NpcCharacterSePlay is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		int a1 = lua.ToInteger(3);
		CpLuaTable a2 = CpLuaStackControl.ToTable(lua, 4);
		lua.SetTop(0);

		// Two integers in slots 2 and 3 and a table in slot 4. For obj:NpcCharacterSePlay(1, 5,
		// {...}), a0 = 1 and a1 = 5.
		csLuaSelf.NpcCharacterSePlay(a0, a1, a2);
		return 0;
    }

    // Method[70]
    // NpcCharacterSeStop
    private static CSharpFunctionDelegate _m_NpcCharacterSeStop_54_ = NpcCharacterSeStop;

    private static int NpcCharacterSeStop(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("NpcCharacterSeStop is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		int a1 = lua.ToInteger(3);
		lua.SetTop(0);

		// Two integers from slots 2 and 3. A missing second integer passes 0.
		csLuaSelf.NpcCharacterSeStop(a0, a1);
		return 0;
    }

    // Method[72]
    // LoadNpcWeaponIdleClip
    private static CSharpFunctionDelegate _m_LoadNpcWeaponIdleClip_55_ = LoadNpcWeaponIdleClip;

    private static int LoadNpcWeaponIdleClip(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadNpcWeaponIdleClip is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// A single integer from slot 2 is forwarded, and nothing is returned.
		csLuaSelf.LoadNpcWeaponIdleClip(a0);
		return 0;
    }

    // Method[73]
    // LoadNpcWeaponAttackClip
    private static CSharpFunctionDelegate _m_LoadNpcWeaponAttackClip_56_ = LoadNpcWeaponAttackClip;

    private static int LoadNpcWeaponAttackClip(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadNpcWeaponAttackClip is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// Same shape as LoadNpcWeaponIdleClip: one integer, no result.
		csLuaSelf.LoadNpcWeaponAttackClip(a0);
		return 0;
    }

    // Method[74]
    // LoadNpcIdleAnimation
    private static CSharpFunctionDelegate _m_LoadNpcIdleAnimation_57_ = LoadNpcIdleAnimation;

    private static int LoadNpcIdleAnimation(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadNpcIdleAnimation is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		int a1 = lua.ToInteger(3);
		lua.SetTop(0);

		// Two integers in slots 2 and 3. For obj:LoadNpcIdleAnimation(1, 20), a0 = 1 and a1 = 20.
		csLuaSelf.LoadNpcIdleAnimation(a0, a1);
		return 0;
    }

    // Method[75]
    // GetNpcWeaponKind
    private static CSharpFunctionDelegate _m_GetNpcWeaponKind_58_ = GetNpcWeaponKind;

    private static int GetNpcWeaponKind(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetNpcWeaponKind is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		int ret =csLuaSelf.GetNpcWeaponKind(a0);
		
		// One integer in and one integer out. The controller's result is pushed as a Lua integer.
		lua.PushInteger(ret);

		return 1;
    }

    // Method[76]
    // AnimateWeaponIdleNpc
    private static CSharpFunctionDelegate _m_AnimateWeaponIdleNpc_59_ = AnimateWeaponIdleNpc;

    private static int AnimateWeaponIdleNpc(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("AnimateWeaponIdleNpc is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// One integer from slot 2. The script gets nothing back.
		csLuaSelf.AnimateWeaponIdleNpc(a0);
		return 0;
    }

    // Method[77]
    // AnimateWeaponAttackNpc
    private static CSharpFunctionDelegate _m_AnimateWeaponAttackNpc_60_ = AnimateWeaponAttackNpc;

    private static int AnimateWeaponAttackNpc(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("AnimateWeaponAttackNpc is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// Same shape as AnimateWeaponIdleNpc, forwarded to the attack variant.
		csLuaSelf.AnimateWeaponAttackNpc(a0);
		return 0;
    }

    // Method[78]
    // LoadTalkThumbnail
    private static CSharpFunctionDelegate _m_LoadTalkThumbnail_61_ = LoadTalkThumbnail;

    private static int LoadTalkThumbnail(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadTalkThumbnail is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// A single integer from slot 2. For obj:LoadTalkThumbnail(10), a0 = 10.
		csLuaSelf.LoadTalkThumbnail(a0);
		return 0;
    }

    // Method[79]
    // ShowTalkThumbnail
    private static CSharpFunctionDelegate _m_ShowTalkThumbnail_62_ = ShowTalkThumbnail;

    private static int ShowTalkThumbnail(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ShowTalkThumbnail is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// One integer from slot 2, passed to ShowTalkThumbnail, with no result returned.
		csLuaSelf.ShowTalkThumbnail(a0);
		return 0;
    }

    // Method[80]
    // IsTalkThumbnailLoading
    private static CSharpFunctionDelegate _m_IsTalkThumbnailLoading_63_ = IsTalkThumbnailLoading;

    private static int IsTalkThumbnailLoading(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsTalkThumbnailLoading is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		bool ret =csLuaSelf.IsTalkThumbnailLoading(a0);
		
		// Takes an integer and returns the controller's boolean for it as the only result.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[81]
    // GetEnemyName
    private static CSharpFunctionDelegate _m_GetEnemyName_64_ = GetEnemyName;

    private static int GetEnemyName(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetEnemyName is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// For obj:GetEnemyName(3), a0 = 3, and the result is a string or, when the controller
		// returns null, nil.
		string ret =csLuaSelf.GetEnemyName(a0);
		
		if (ret == null)
		{
		   lua.PushNil();
		}
		else
		{
		   lua.PushString(ret);
		}

		// Exactly one value is pushed by the branch above, matching this count.
		return 1;
    }

    // Method[83]
    // LoadEnemyModel
    private static CSharpFunctionDelegate _m_LoadEnemyModel_65_ = LoadEnemyModel;

    private static int LoadEnemyModel(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadEnemyModel is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// A single integer from slot 2. Nothing is returned to the script.
		csLuaSelf.LoadEnemyModel(a0);
		return 0;
    }

    // Method[84]
    // GetEnemyModel
    private static CSharpFunctionDelegate _m_GetEnemyModel_66_ = GetEnemyModel;

    private static int GetEnemyModel(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetEnemyModel is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		CpLuaGameObject ret =csLuaSelf.GetEnemyModel(a0);
		
		// Pushed with the same "UnityGameObject" tag as map, user and NPC models. There is no null
		// check, as in GetNpcModel.
		CpLuaStackControl.PushInstance(lua, "UnityGameObject", ret);

		return 1;
    }

    // Method[85]
    // IsLoadingEnemyModel
    private static CSharpFunctionDelegate _m_IsLoadingEnemyModel_67_ = IsLoadingEnemyModel;

    private static int IsLoadingEnemyModel(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsLoadingEnemyModel is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Unlike IsLoadingNpcModel, this reads no integer, so any argument after self is ignored.
		bool ret =csLuaSelf.IsLoadingEnemyModel();
		
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[87]
    // AnimateEnemy
    private static CSharpFunctionDelegate _m_AnimateEnemy_68_ = AnimateEnemy;

    private static int AnimateEnemy(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("AnimateEnemy is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		string a1 = lua.ToString(3);
		lua.SetTop(0);

		// An integer in slot 2 and a string in slot 3. For obj:AnimateEnemy(1, "x"), a0 = 1 and a1
		// = "x". A missing string passes null.
		csLuaSelf.AnimateEnemy(a0, a1);
		return 0;
    }

    // Method[88]
    // CancelAnimateEnemy
    private static CSharpFunctionDelegate _m_CancelAnimateEnemy_69_ = CancelAnimateEnemy;

    private static int CancelAnimateEnemy(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CancelAnimateEnemy is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		string a1 = lua.ToString(3);
		lua.SetTop(0);

		// Same argument shape as AnimateEnemy: an integer then a string, forwarded to
		// CancelAnimateEnemy.
		csLuaSelf.CancelAnimateEnemy(a0, a1);
		return 0;
    }

    // Method[89]
    // AttachADVEnemyShader
    private static CSharpFunctionDelegate _m_AttachADVEnemyShader_70_ = AttachADVEnemyShader;

    private static int AttachADVEnemyShader(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("AttachADVEnemyShader is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// One integer from slot 2. For obj:AttachADVEnemyShader(2), the controller receives 2.
		csLuaSelf.AttachADVEnemyShader(a0);
		return 0;
    }

    // Method[90]
    // ResetEnemyShader
    private static CSharpFunctionDelegate _m_ResetEnemyShader_71_ = ResetEnemyShader;

    private static int ResetEnemyShader(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ResetEnemyShader is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// One integer from slot 2, passed to ResetEnemyShader, with nothing returned.
		csLuaSelf.ResetEnemyShader(a0);
		return 0;
    }

    // Method[92]
    // ShadowSetActive
    private static CSharpFunctionDelegate _m_ShadowSetActive_72_ = ShadowSetActive;

    private static int ShadowSetActive(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ShadowSetActive is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		// The instance is unwrapped from a wrapped CpLuaGameObject table rather than read as a raw
		// object, so a script must pass what GetUserModel, GetNpcModel or GetEnemyModel returned.
		CpLuaGameObject a0 = (CpLuaGameObject)CpLuaStackControl.ToInstance(lua, 2);
		bool a1 = lua.ToBoolean(3);
		lua.SetTop(0);

		// Slot 2 must be a wrapped model and slot 3 a flag. obj:ShadowSetActive(model, true)
		// passes a1 = true. The direct cast throws InvalidCastException if ToInstance gives
		// another non-null type.
		csLuaSelf.ShadowSetActive(a0, a1);
		return 0;
    }

    // Method[93]
    // SetShadowOffsetY
    private static CSharpFunctionDelegate _m_SetShadowOffsetY_73_ = SetShadowOffsetY;

    private static int SetShadowOffsetY(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetShadowOffsetY is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		float a1 = (float)lua.ToNumber(3);
		lua.SetTop(0);

		// Unlike ShadowSetActive, the target is read with ToObject as a raw GameObject, and the
		// offset comes from slot 3 as a float.
		csLuaSelf.SetShadowOffsetY(a0, a1);
		return 0;
    }

    // Method[94]
    // SetShodowScale
    private static CSharpFunctionDelegate _m_SetShodowScale_74_ = SetShodowScale;

    private static int SetShodowScale(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetShodowScale is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		float a1 = (float)lua.ToNumber(3);
		float a2 = (float)lua.ToNumber(4);
		lua.SetTop(0);

		// A GameObject in slot 2 and two numbers in slots 3 and 4. For obj:SetShodowScale(go, 1,
		// 2), a1 = 1f and a2 = 2f.
		csLuaSelf.SetShodowScale(a0, a1, a2);
		return 0;
    }

    // Method[95]
    // GetPositionToFindChild
    private static CSharpFunctionDelegate _m_GetPositionToFindChild_75_ = GetPositionToFindChild;

    private static int GetPositionToFindChild(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetPositionToFindChild is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		string a1 = lua.ToString(3);
		lua.SetTop(0);

		// A GameObject in slot 2 and a child name string in slot 3. A nil name arrives as null.
		float[] ret =csLuaSelf.GetPositionToFindChild(a0, a1);
		
		// A null array is returned as a single nil.
		if (ret==null)
		{
		   // The stack was cleared earlier, so this nil is the only value on it when 1 is
		   // returned.
		   lua.PushNil();
		   return 1;
		}
		
		// Each element becomes a separate Lua return value rather than a table. A three-element
		// array gives local x, y, z = ...
		int returnValueCountAddtional = ret.Length;
		// Elements are pushed in index order, so ret[0] becomes the first return value and
		// ret[Length-1] the last.
		for (int i = 0; i < returnValueCountAddtional; i++)
		{
		   CpLuaStackControl.PushValue(lua, ret[i]);
		}

		// The return count equals the array length, so an empty array returns nothing at all,
		// which differs from the nil returned for a null array.
		return ret.Length;
    }

    // Method[96]
    // DestroyAllCharacter
    private static CSharpFunctionDelegate _m_DestroyAllCharacter_76_ = DestroyAllCharacter;

    private static int DestroyAllCharacter(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("DestroyAllCharacter is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Self-only wrapper. The script passes nothing and gets nothing back.
		csLuaSelf.DestroyAllCharacter();
		return 0;
    }

    // Method[97]
    // DestroyAllMap
    private static CSharpFunctionDelegate _m_DestroyAllMap_77_ = DestroyAllMap;

    private static int DestroyAllMap(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("DestroyAllMap is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Same shape as DestroyAllCharacter: self only, no return value.
		csLuaSelf.DestroyAllMap();
		return 0;
    }

    // Method[98]
    // FadeChangeColor
    private static CSharpFunctionDelegate _m_FadeChangeColor_78_ = FadeChangeColor;

    private static int FadeChangeColor(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("FadeChangeColor is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		CpLuaTable a0 = CpLuaStackControl.ToTable(lua, 2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		float a2 = (float)lua.ToNumber(4);
		float a3 = (float)lua.ToNumber(5);
		// The integer is cast straight to the ease enum, so scripts must pass the enum's numeric
		// value. Values are not range-checked here.
		CpLuaModuleGalsalorTween.EaseType a4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(6);
		lua.SetTop(0);

		// Slots 2 to 6 hold two tables, two numbers and an ease value. For example,
		// obj:FadeChangeColor(t1, t2, 0.5, 0, 2) gives a2 = 0.5f, a3 = 0f and a4 = the EaseType
		// whose value is 2.
		csLuaSelf.FadeChangeColor(a0, a1, a2, a3, a4);
		return 0;
    }

    // Method[99]
    // FadeUnderLyaerChangeColor
    private static CSharpFunctionDelegate _m_FadeUnderLyaerChangeColor_79_ = FadeUnderLyaerChangeColor;

    private static int FadeUnderLyaerChangeColor(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("FadeUnderLyaerChangeColor is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		CpLuaTable a0 = CpLuaStackControl.ToTable(lua, 2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		float a2 = (float)lua.ToNumber(4);
		float a3 = (float)lua.ToNumber(5);
		CpLuaModuleGalsalorTween.EaseType a4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(6);
		lua.SetTop(0);

		// Same five arguments in the same slots as FadeChangeColor, forwarded to
		// FadeUnderLyaerChangeColor.
		csLuaSelf.FadeUnderLyaerChangeColor(a0, a1, a2, a3, a4);
		return 0;
    }

    // Method[102]
    // SetParent
    private static CSharpFunctionDelegate _m_SetParent_80_ = SetParent;

    private static int SetParent(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetParent is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		GameObject a1 = (GameObject)lua.ToObject(3);
		lua.SetTop(0);

		// Two GameObjects in slots 2 and 3, in that order. nil in either slot passes null through
		// the direct cast.
		csLuaSelf.SetParent(a0, a1);
		return 0;
    }

    // Method[103]
    // ReSetParent
    private static CSharpFunctionDelegate _m_ReSetParent_81_ = ReSetParent;

    private static int ReSetParent(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ReSetParent is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		lua.SetTop(0);

		// A single GameObject from slot 2. Nothing is returned.
		csLuaSelf.ReSetParent(a0);
		return 0;
    }

    // Method[104]
    // SetWorldPosition
    private static CSharpFunctionDelegate _m_SetWorldPosition_82_ = SetWorldPosition;

    private static int SetWorldPosition(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetWorldPosition is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		lua.SetTop(0);

		// A GameObject in slot 2 and a table in slot 3. Which fields the table needs is up to the
		// controller's SetWorldPosition.
		csLuaSelf.SetWorldPosition(a0, a1);
		return 0;
    }

    // Method[105]
    // SetLocalPosition
    private static CSharpFunctionDelegate _m_SetLocalPosition_83_ = SetLocalPosition;

    private static int SetLocalPosition(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetLocalPosition is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		lua.SetTop(0);

		// Same argument shape as SetWorldPosition, forwarded to SetLocalPosition.
		csLuaSelf.SetLocalPosition(a0, a1);
		return 0;
    }

    // Method[109]
    // CameraShake
    private static CSharpFunctionDelegate _m_CameraShake_84_ = CameraShake;

    private static int CameraShake(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraShake is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		float a1 = (float)lua.ToNumber(3);
		lua.SetTop(0);

		// Two numbers from slots 2 and 3. For obj:CameraShake(0.3, 1), a0 = 0.3f and a1 = 1f.
		csLuaSelf.CameraShake(a0, a1);
		return 0;
    }

    // Method[112]
    // CameraPan
    private static CSharpFunctionDelegate _m_CameraPan_85_ = CameraPan;

    private static int CameraPan(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraPan is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		float a1 = (float)lua.ToNumber(3);
		CpLuaModuleGalsalorTween.EaseType a2 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(4);
		lua.SetTop(0);

		// Two numbers and then an ease integer in slot 4. A missing ease passes the EaseType whose
		// value is 0.
		csLuaSelf.CameraPan(a0, a1, a2);
		return 0;
    }

    // Method[115]
    // CameraTilt
    private static CSharpFunctionDelegate _m_CameraTilt_86_ = CameraTilt;

    private static int CameraTilt(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraTilt is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		float a1 = (float)lua.ToNumber(3);
		CpLuaModuleGalsalorTween.EaseType a2 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(4);
		lua.SetTop(0);

		// Same argument shape as CameraPan: two floats and an ease value.
		csLuaSelf.CameraTilt(a0, a1, a2);
		return 0;
    }

    // Method[118]
    // CameraZRotate
    private static CSharpFunctionDelegate _m_CameraZRotate_87_ = CameraZRotate;

    private static int CameraZRotate(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraZRotate is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		float a1 = (float)lua.ToNumber(3);
		CpLuaModuleGalsalorTween.EaseType a2 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(4);
		lua.SetTop(0);

		// Same argument shape as CameraPan and CameraTilt, forwarded to CameraZRotate.
		csLuaSelf.CameraZRotate(a0, a1, a2);
		return 0;
    }

    // Method[121]
    // CameraTargetLookRotate
    private static CSharpFunctionDelegate _m_CameraTargetLookRotate_88_ = CameraTargetLookRotate;

    private static int CameraTargetLookRotate(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraTargetLookRotate is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		CpLuaTable a0 = CpLuaStackControl.ToTable(lua, 2);
		float a1 = (float)lua.ToNumber(3);
		float a2 = (float)lua.ToNumber(4);
		float a3 = (float)lua.ToNumber(5);
		float a4 = (float)lua.ToNumber(6);
		CpLuaModuleGalsalorTween.EaseType a5 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(7);
		lua.SetTop(0);

		// A table in slot 2, four numbers in slots 3 to 6 and the ease in slot 7. A script that
		// leaves out one number shifts every later argument into the wrong slot.
		csLuaSelf.CameraTargetLookRotate(a0, a1, a2, a3, a4, a5);
		return 0;
    }

    // Method[122]
    // CameraMotionStop
    private static CSharpFunctionDelegate _m_CameraMotionStop_89_ = CameraMotionStop;

    private static int CameraMotionStop(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraMotionStop is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Self-only wrapper with no return value.
		csLuaSelf.CameraMotionStop();
		return 0;
    }

    // Method[123]
    // GetDistance
    private static CSharpFunctionDelegate _m_GetDistance_90_ = GetDistance;

    private static int GetDistance(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetDistance is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		CpLuaTable a0 = CpLuaStackControl.ToTable(lua, 2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		lua.SetTop(0);

		// The float result is widened to a Lua number on push.
		float ret =csLuaSelf.GetDistance(a0, a1);
		
		// For two argument tables, the controller's float result comes back as one Lua number.
		lua.PushNumber(ret);

		// One value is returned, the distance pushed above.
		return 1;
    }

    // Method[127]
    // CameraFeildOfViewDefault
    private static CSharpFunctionDelegate _m_CameraFeildOfViewDefault_91_ = CameraFeildOfViewDefault;

    private static int CameraFeildOfViewDefault(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			// The error text uses the Lua-side name, which is spelled differently from this
			// wrapper's name. Search by the registered name.
			return lua.L_Error("CameraFieldOfViewDefault is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		CpLuaModuleGalsalorTween.EaseType a1 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(3);
		lua.SetTop(0);

		// The wrapper's name is spelled Feild, but it calls the controller method
		// CameraFieldOfViewDefault. It takes a number in slot 2 and an ease value in slot 3.
		csLuaSelf.CameraFieldOfViewDefault(a0, a1);
		return 0;
    }

    // Method[128]
    // CameraFeildOfViewSet
    private static CSharpFunctionDelegate _m_CameraFeildOfViewSet_92_ = CameraFeildOfViewSet;

    private static int CameraFeildOfViewSet(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraFieldOfViewSet is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		float a1 = (float)lua.ToNumber(3);
		CpLuaModuleGalsalorTween.EaseType a2 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(4);
		lua.SetTop(0);

		// Two numbers and an ease value in slots 2 to 4, forwarded to CameraFieldOfViewSet.
		csLuaSelf.CameraFieldOfViewSet(a0, a1, a2);
		return 0;
    }

    // Method[130]
    // SetCameraFieldOfView
    private static CSharpFunctionDelegate _m_SetCameraFeildOfView_93_ = SetCameraFeildOfView;

    private static int SetCameraFeildOfView(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetCameraFieldOfView is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		lua.SetTop(0);

		// One number from slot 2, with no ease argument. For obj:SetCameraFieldOfView(60), a0 =
		// 60f.
		csLuaSelf.SetCameraFieldOfView(a0);
		return 0;
    }

    // Method[132]
    // CameraLoadAnimation
    private static CSharpFunctionDelegate _m_CameraLoadAnimation_94_ = CameraLoadAnimation;

    private static int CameraLoadAnimation(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraLoadAnimation is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// Takes an integer here, while the play, stop, pause and Rizumu wrappers below take a
		// string.
		csLuaSelf.CameraLoadAnimation(a0);
		return 0;
    }

    // Method[133]
    // CameraPlayAnimation
    private static CSharpFunctionDelegate _m_CameraPlayAnimation_95_ = CameraPlayAnimation;

    private static int CameraPlayAnimation(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraPlayAnimation is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		// This is an animation identifier string. A nil argument arrives as null.
		string a0 = lua.ToString(2);
		bool a1 = lua.ToBoolean(3);
		lua.SetTop(0);

		// obj:CameraPlayAnimation("a", true) passes a0 = "a" and a1 = true. Leaving out the flag
		// passes false.
		csLuaSelf.CameraPlayAnimation(a0, a1);
		return 0;
    }

    // Method[134]
    // CameraStopAnimation
    private static CSharpFunctionDelegate _m_CameraStopAnimation_96_ = CameraStopAnimation;

    private static int CameraStopAnimation(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraStopAnimation is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		string a0 = lua.ToString(2);
		lua.SetTop(0);

		// One string from slot 2. A nil or missing argument passes null.
		csLuaSelf.CameraStopAnimation(a0);
		return 0;
    }

    // Method[135]
    // CameraPauseAnimation
    private static CSharpFunctionDelegate _m_CameraPauseAnimation_97_ = CameraPauseAnimation;

    private static int CameraPauseAnimation(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraPauseAnimation is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		string a0 = lua.ToString(2);
		lua.SetTop(0);

		// Same shape as CameraStopAnimation: one string, no result.
		csLuaSelf.CameraPauseAnimation(a0);
		return 0;
    }

    // Method[136]
    // CameraRizumuAnimation
    private static CSharpFunctionDelegate _m_CameraRizumuAnimation_98_ = CameraRizumuAnimation;

    private static int CameraRizumuAnimation(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraRizumuAnimation is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		string a0 = lua.ToString(2);
		lua.SetTop(0);

		// One string from slot 2, forwarded to CameraRizumuAnimation.
		csLuaSelf.CameraRizumuAnimation(a0);
		return 0;
    }

    // Method[137]
    // CameraResetAnimation
    private static CSharpFunctionDelegate _m_CameraResetAnimation_99_ = CameraResetAnimation;

    private static int CameraResetAnimation(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraResetAnimation is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Self-only. Unlike the other camera animation wrappers, it reads no string.
		csLuaSelf.CameraResetAnimation();
		return 0;
    }

    // Method[138]
    // CameraSetBackGroundColor
    private static CSharpFunctionDelegate _m_CameraSetBackGroundColor_100_ = CameraSetBackGroundColor;

    private static int CameraSetBackGroundColor(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CameraSetBackGroundColor is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		float a1 = (float)lua.ToNumber(3);
		float a2 = (float)lua.ToNumber(4);
		lua.SetTop(0);

		// Three numbers from slots 2 to 4. For obj:CameraSetBackGroundColor(0.2, 0.4, 0.6), those
		// become floats. A fourth argument is never read.
		csLuaSelf.CameraSetBackGroundColor(a0, a1, a2);
		return 0;
    }

    // Method[141]
    // LoadEffect
    private static CSharpFunctionDelegate _m_LoadEffect_101_ = LoadEffect;

    private static int LoadEffect(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadEffect is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		CpLuaTable a0 = CpLuaStackControl.ToTable(lua, 2);
		lua.SetTop(0);

		// One table from slot 2. Nothing is returned, so the script gets no handle back from this
		// call.
		csLuaSelf.LoadEffect(a0);
		return 0;
    }

    // Method[142]
    // EffectSetPosition
    private static CSharpFunctionDelegate _m_EffectSetPosition_102_ = EffectSetPosition;

    private static int EffectSetPosition(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("EffectSetPosition is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		lua.SetTop(0);

		// An integer in slot 2 and a table in slot 3. For obj:EffectSetPosition(1, {...}), a0 = 1.
		csLuaSelf.EffectSetPosition(a0, a1);
		return 0;
    }

    // Method[143]
    // EffectSetScale
    private static CSharpFunctionDelegate _m_EffectSetScale_103_ = EffectSetScale;

    private static int EffectSetScale(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("EffectSetScale is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		lua.SetTop(0);

		// Same argument shape as EffectSetPosition, forwarded to EffectSetScale.
		csLuaSelf.EffectSetScale(a0, a1);
		return 0;
    }

    // Method[144]
    // EffectSetRotation
    private static CSharpFunctionDelegate _m_EffectSetRotation_104_ = EffectSetRotation;

    private static int EffectSetRotation(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("EffectSetRotation is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		lua.SetTop(0);

		// Same argument shape as EffectSetPosition, forwarded to EffectSetRotation.
		csLuaSelf.EffectSetRotation(a0, a1);
		return 0;
    }

    // Method[145]
    // PlayEffect
    private static CSharpFunctionDelegate _m_PlayEffect_105_ = PlayEffect;

    private static int PlayEffect(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("PlayEffect is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// One integer from slot 2. For obj:PlayEffect(4), the controller receives 4.
		csLuaSelf.PlayEffect(a0);
		return 0;
    }

    // Method[146]
    // HideEffect
    private static CSharpFunctionDelegate _m_HideEffect_106_ = HideEffect;

    private static int HideEffect(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("HideEffect is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// One integer from slot 2, passed to HideEffect, with no result.
		csLuaSelf.HideEffect(a0);
		return 0;
    }

    // Method[147]
    // SetEffectColor
    private static CSharpFunctionDelegate _m_SetEffectColor_107_ = SetEffectColor;

    private static int SetEffectColor(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetEffectColor is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		lua.SetTop(0);

		// An integer in slot 2 and a table in slot 3, forwarded unchanged.
		csLuaSelf.SetEffectColor(a0, a1);
		return 0;
    }

    // Method[149]
    // MoveTo3dEffect
    private static CSharpFunctionDelegate _m_MoveTo3dEffect_108_ = MoveTo3dEffect;

    private static int MoveTo3dEffect(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("MoveTo3dEffect is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		float a2 = (float)lua.ToNumber(4);
		float a3 = (float)lua.ToNumber(5);
		CpLuaModuleGalsalorTween.EaseType a4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(6);
		lua.SetTop(0);

		// Slots 2 to 6 hold an integer, a table, two numbers and an ease value. For
		// obj:MoveTo3dEffect(1, t, 2, 0, 1), a2 = 2f and a3 = 0f.
		csLuaSelf.MoveTo3dEffect(a0, a1, a2, a3, a4);
		return 0;
    }

    // Method[150]
    // EffectColorMotion
    private static CSharpFunctionDelegate _m_EffectColorMotion_109_ = EffectColorMotion;

    private static int EffectColorMotion(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("EffectColorMotion is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		CpLuaTable a2 = CpLuaStackControl.ToTable(lua, 4);
		float a3 = (float)lua.ToNumber(5);
		CpLuaModuleGalsalorTween.EaseType a4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(6);
		lua.SetTop(0);

		// An integer, two tables, one number and an ease value in slots 2 to 6. The number is in
		// slot 5, after both tables.
		csLuaSelf.EffectColorMotion(a0, a1, a2, a3, a4);
		return 0;
    }

    // Method[151]
    // IsLoadingEffect
    private static CSharpFunctionDelegate _m_IsLoadingEffect_110_ = IsLoadingEffect;

    private static int IsLoadingEffect(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsLoadingEffect is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		bool ret =csLuaSelf.IsLoadingEffect();
		
		// Unlike IsLoadingImage, this reads no index, so any argument after self is ignored.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[153]
    // SetEffectSpeed
    private static CSharpFunctionDelegate _m_SetEffectSpeed_111_ = SetEffectSpeed;

    private static int SetEffectSpeed(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetEffectSpeed is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		float a1 = (float)lua.ToNumber(3);
		lua.SetTop(0);

		// An integer in slot 2 and a number in slot 3. For obj:SetEffectSpeed(1, 0.5), a1 = 0.5f.
		csLuaSelf.SetEffectSpeed(a0, a1);
		return 0;
    }

    // Method[155]
    // ShowEmotion
    private static CSharpFunctionDelegate _m_ShowEmotion_112_ = ShowEmotion;

    private static int ShowEmotion(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ShowEmotion is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		int a2 = lua.ToInteger(4);
		float a3 = (float)lua.ToNumber(5);
		bool a4 = lua.ToBoolean(6);
		lua.SetTop(0);

		// A GameObject, table, integer, number and flag in slots 2 to 6. Leaving out the final
		// flag passes false.
		csLuaSelf.ShowEmotion(a0, a1, a2, a3, a4);
		return 0;
    }

    // Method[156]
    // ShowEmotionSetPosition
    private static CSharpFunctionDelegate _m_ShowEmotionSetPosition_113_ = ShowEmotionSetPosition;

    private static int ShowEmotionSetPosition(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ShowEmotionSetPosition is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		int a2 = lua.ToInteger(4);
		float a3 = (float)lua.ToNumber(5);
		lua.SetTop(0);

		// The same first four arguments as ShowEmotion, without the trailing flag.
		csLuaSelf.ShowEmotionSetPosition(a0, a1, a2, a3);
		return 0;
    }

    // Method[157]
    // HideEmotion
    private static CSharpFunctionDelegate _m_HideEmotion_114_ = HideEmotion;

    private static int HideEmotion(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("HideEmotion is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		lua.SetTop(0);

		// A single GameObject from slot 2. Nothing is returned.
		csLuaSelf.HideEmotion(a0);
		return 0;
    }

    // Method[159]
    // LoadImage
    private static CSharpFunctionDelegate _m_LoadImage_115_ = LoadImage;

    private static int LoadImage(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadImage is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// One integer from slot 2. For obj:LoadImage(3), a0 = 3.
		csLuaSelf.LoadImage(a0);
		return 0;
    }

    // Method[160]
    // IsLoadingImage
    private static CSharpFunctionDelegate _m_IsLoadingImage_116_ = IsLoadingImage;

    private static int IsLoadingImage(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsLoadingImage is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		bool ret =csLuaSelf.IsLoadingImage(a0);
		
		// Takes the integer in slot 2 and returns one boolean for it.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[161]
    // ShowImage
    private static CSharpFunctionDelegate _m_ShowImage_117_ = ShowImage;

    private static int ShowImage(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ShowImage is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		float a1 = (float)lua.ToNumber(3);
		lua.SetTop(0);

		// An integer in slot 2 and a number in slot 3. For obj:ShowImage(3, 0.5), a1 = 0.5f.
		csLuaSelf.ShowImage(a0, a1);
		return 0;
    }

    // Method[162]
    // HideImage
    private static CSharpFunctionDelegate _m_HideImage_118_ = HideImage;

    private static int HideImage(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("HideImage is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// One integer from slot 2, passed to HideImage, with no result.
		csLuaSelf.HideImage(a0);
		return 0;
    }

    // Method[163]
    // ChangeImageColorMotion
    private static CSharpFunctionDelegate _m_ChangeImageColorMotion_119_ = ChangeImageColorMotion;

    private static int ChangeImageColorMotion(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ChangeImageColorMotion is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		CpLuaTable a2 = CpLuaStackControl.ToTable(lua, 4);
		float a3 = (float)lua.ToNumber(5);
		CpLuaModuleGalsalorTween.EaseType a4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(6);
		lua.SetTop(0);

		// An integer, two tables, a number and an ease value in slots 2 to 6, the same layout as
		// EffectColorMotion.
		csLuaSelf.ChangeImageColorMotion(a0, a1, a2, a3, a4);
		return 0;
    }

    // Method[165]
    // ChangeImagePositionMotion
    private static CSharpFunctionDelegate _m_ChangeImagePositionMotion_120_ = ChangeImagePositionMotion;

    private static int ChangeImagePositionMotion(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ChangeImagePositionMotion is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		float a2 = (float)lua.ToNumber(4);
		CpLuaModuleGalsalorTween.EaseType a3 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(5);
		lua.SetTop(0);

		// An integer, a table, a number and an ease value in slots 2 to 5. There is one table
		// fewer than in ChangeImageColorMotion.
		csLuaSelf.ChangeImagePositionMotion(a0, a1, a2, a3);
		return 0;
    }

    // Method[166]
    // SetScaleScreenWidthRatio
    private static CSharpFunctionDelegate _m_SetScaleScreenWidthRatio_121_ = SetScaleScreenWidthRatio;

    private static int SetScaleScreenWidthRatio(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetScaleScreenWidthRatio is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		float a1 = (float)lua.ToNumber(3);
		lua.SetTop(0);

		// An integer in slot 2 and a number in slot 3. For obj:SetScaleScreenWidthRatio(1, 0.8),
		// a1 is 0.8 narrowed to float.
		csLuaSelf.SetScaleScreenWidthRatio(a0, a1);
		return 0;
    }

    // Method[168]
    // SetAreaText
    private static CSharpFunctionDelegate _m_SetAreaText_122_ = SetAreaText;

    private static int SetAreaText(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetAreaText is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		string a0 = lua.ToString(2);
		lua.SetTop(0);

		// One string from slot 2. A nil or missing argument passes null.
		csLuaSelf.SetAreaText(a0);
		return 0;
    }

    // Method[170]
    // ShowAreaText
    private static CSharpFunctionDelegate _m_ShowAreaText_123_ = ShowAreaText;

    private static int ShowAreaText(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ShowAreaText is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		lua.SetTop(0);

		// One number from slot 2. A missing argument passes 0f.
		csLuaSelf.ShowAreaText(a0);
		return 0;
    }

    // Method[171]
    // HideAreaText
    private static CSharpFunctionDelegate _m_HideAreaText_124_ = HideAreaText;

    private static int HideAreaText(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("HideAreaText is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		lua.SetTop(0);

		// Same shape as ShowAreaText: one float from slot 2.
		csLuaSelf.HideAreaText(a0);
		return 0;
    }

    // Method[173]
    // SetAdvCallbackWait
    private static CSharpFunctionDelegate _m_SetAdvCallbackWait_125_ = SetAdvCallbackWait;

    private static int SetAdvCallbackWait(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetAdvCallbackWait is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		int a1 = lua.ToInteger(3);
		lua.SetTop(0);

		// The number comes first in slot 2 and the integer second in slot 3. For
		// obj:SetAdvCallbackWait(1.5, 2), a0 = 1.5f and a1 = 2.
		csLuaSelf.SetAdvCallbackWait(a0, a1);
		return 0;
    }

    // Method[174]
    // CancelAdvCallbackWait
    private static CSharpFunctionDelegate _m_CancelAdvCallbackWait_126_ = CancelAdvCallbackWait;

    private static int CancelAdvCallbackWait(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("CancelAdvCallbackWait is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// Only the integer is read, from slot 2. It matches the second argument of
		// SetAdvCallbackWait in type, not in slot.
		csLuaSelf.CancelAdvCallbackWait(a0);
		return 0;
    }

    // Method[175]
    // MoveTo
    private static CSharpFunctionDelegate _m_MoveTo_127_ = MoveTo;

    private static int MoveTo(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("MoveTo is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		float a2 = (float)lua.ToNumber(4);
		float a3 = (float)lua.ToNumber(5);
		CpLuaModuleGalsalorTween.EaseType a4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(6);
		lua.SetTop(0);

		// A GameObject, a table, two numbers and an ease value in slots 2 to 6. For obj:MoveTo(go,
		// t, 1, 0, 3), a2 = 1f, a3 = 0f and a4 has value 3.
		csLuaSelf.MoveTo(a0, a1, a2, a3, a4);
		return 0;
    }

    // Method[176]
    // MoveStop
    private static CSharpFunctionDelegate _m_MoveStop_128_ = MoveStop;

    private static int MoveStop(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("MoveStop is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		lua.SetTop(0);

		// A single GameObject from slot 2. Nothing is returned.
		csLuaSelf.MoveStop(a0);
		return 0;
    }

    // Method[177]
    // RotateTo
    private static CSharpFunctionDelegate _m_RotateTo_129_ = RotateTo;

    private static int RotateTo(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("RotateTo is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		float a2 = (float)lua.ToNumber(4);
		float a3 = (float)lua.ToNumber(5);
		CpLuaModuleGalsalorTween.EaseType a4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(6);
		lua.SetTop(0);

		// Same argument layout as MoveTo, forwarded to RotateTo.
		csLuaSelf.RotateTo(a0, a1, a2, a3, a4);
		return 0;
    }

    // Method[178]
    // RotateStop
    private static CSharpFunctionDelegate _m_RotateStop_130_ = RotateStop;

    private static int RotateStop(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("RotateStop is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		lua.SetTop(0);

		// A single GameObject from slot 2, matching MoveStop.
		csLuaSelf.RotateStop(a0);
		return 0;
    }

    // Method[179]
    // ScaleTo
    private static CSharpFunctionDelegate _m_ScaleTo_131_ = ScaleTo;

    private static int ScaleTo(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ScaleTo is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		CpLuaTable a1 = CpLuaStackControl.ToTable(lua, 3);
		float a2 = (float)lua.ToNumber(4);
		float a3 = (float)lua.ToNumber(5);
		CpLuaModuleGalsalorTween.EaseType a4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(6);
		lua.SetTop(0);

		// Same argument layout as MoveTo and RotateTo, forwarded to ScaleTo.
		csLuaSelf.ScaleTo(a0, a1, a2, a3, a4);
		return 0;
    }

    // Method[180]
    // ScaleStop
    private static CSharpFunctionDelegate _m_ScaleStop_132_ = ScaleStop;

    private static int ScaleStop(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ScaleStop is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		GameObject a0 = (GameObject)lua.ToObject(2);
		lua.SetTop(0);

		// A single GameObject from slot 2, matching MoveStop and RotateStop.
		csLuaSelf.ScaleStop(a0);
		return 0;
    }

    // Method[182]
    // LoadUiStatus
    private static CSharpFunctionDelegate _m_LoadUiStatus_133_ = LoadUiStatus;

    private static int LoadUiStatus(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadUiStatus is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// One integer from slot 2. For obj:LoadUiStatus(1), a0 = 1.
		csLuaSelf.LoadUiStatus(a0);
		return 0;
    }

    // Method[183]
    // IsLoadingUiStatus
    private static CSharpFunctionDelegate _m_IsLoadingUiStatus_134_ = IsLoadingUiStatus;

    private static int IsLoadingUiStatus(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsLoadingUiStatus is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		bool ret =csLuaSelf.IsLoadingUiStatus();
		
		// Reads no index, unlike LoadUiStatus, and returns one boolean.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[184]
    // ShowUiStatusId
    private static CSharpFunctionDelegate _m_ShowUiStatusId_135_ = ShowUiStatusId;

    private static int ShowUiStatusId(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ShowUiStatusId is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		int a1 = lua.ToInteger(3);
		CpLuaTable a2 = CpLuaStackControl.ToTable(lua, 4);
		lua.SetTop(0);

		// Two integers in slots 2 and 3 and a table in slot 4. For obj:ShowUiStatusId(1, 7, t), a0
		// = 1 and a1 = 7.
		csLuaSelf.ShowUiStatusId(a0, a1, a2);
		return 0;
    }

    // Method[185]
    // ShowUiStatusText
    private static CSharpFunctionDelegate _m_ShowUiStatusText_136_ = ShowUiStatusText;

    private static int ShowUiStatusText(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ShowUiStatusText is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		string a1 = lua.ToString(3);
		CpLuaTable a2 = CpLuaStackControl.ToTable(lua, 4);
		lua.SetTop(0);

		// Like ShowUiStatusId, but slot 3 is read as a string. A nil there passes null.
		csLuaSelf.ShowUiStatusText(a0, a1, a2);
		return 0;
    }

    // Method[186]
    // HideUiStatus
    private static CSharpFunctionDelegate _m_HideUiStatus_137_ = HideUiStatus;

    private static int HideUiStatus(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("HideUiStatus is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// One integer from slot 2, passed to HideUiStatus.
		csLuaSelf.HideUiStatus(a0);
		return 0;
    }

    // Method[188]
    // TextCheckInterdiction
    private static CSharpFunctionDelegate _m_TextCheckInterdiction_138_ = TextCheckInterdiction;

    private static int TextCheckInterdiction(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("TextCheckInterdiction is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		string a0 = lua.ToString(2);
		lua.SetTop(0);

		// For obj:TextCheckInterdiction("abc"), a0 = "abc", and the controller's string result is
		// returned, or nil when it is null.
		string ret =csLuaSelf.TextCheckInterdiction(a0);
		
		if (ret == null)
		{
		   lua.PushNil();
		}
		else
		{
		   lua.PushString(ret);
		}

		// One value is returned on either branch above.
		return 1;
    }

    // Method[189]
    // SetupJobPopupIcon
    private static CSharpFunctionDelegate _m_SetupJobPopupIcon_139_ = SetupJobPopupIcon;

    private static int SetupJobPopupIcon(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetupJobPopupIcon is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		CpLuaTable a0 = CpLuaStackControl.ToTable(lua, 2);
		string a1 = lua.ToString(3);
		lua.SetTop(0);

		// The table comes first in slot 2 and the string in slot 3. Passing them in the other
		// order gives a0 from a string slot and a1 from a table slot.
		csLuaSelf.SetupJobPopupIcon(a0, a1);
		return 0;
    }

    // Method[191]
    // IsLoadEndJobPopupIcon
    private static CSharpFunctionDelegate _m_IsLoadEndJobPopupIcon_140_ = IsLoadEndJobPopupIcon;

    private static int IsLoadEndJobPopupIcon(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsLoadEndJobPopupIcon is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		bool ret =csLuaSelf.IsLoadEndJobPopupIcon();
		
		// Self-only query that returns one boolean.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[192]
    // ShowJobPopupIcon
    private static CSharpFunctionDelegate _m_ShowJobPopupIcon_141_ = ShowJobPopupIcon;

    private static int ShowJobPopupIcon(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ShowJobPopupIcon is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Self-only wrapper with no return value.
		csLuaSelf.ShowJobPopupIcon();
		return 0;
    }

    // Method[193]
    // HideJobPopupIcon
    private static CSharpFunctionDelegate _m_HideJobPopupIcon_142_ = HideJobPopupIcon;

    private static int HideJobPopupIcon(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("HideJobPopupIcon is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Same shape as ShowJobPopupIcon: self only, no result.
		csLuaSelf.HideJobPopupIcon();
		return 0;
    }

    // Method[194]
    // IsPlayEnd
    private static CSharpFunctionDelegate _m_IsPlayEnd_143_ = IsPlayEnd;

    private static int IsPlayEnd(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsPlayEnd is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		bool ret =csLuaSelf.IsPlayEnd();
		
		// One boolean back, with no arguments read beyond self.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[195]
    // GetJobPopupIconShowFlag
    private static CSharpFunctionDelegate _m_GetJobPopupIconShowFlag_144_ = GetJobPopupIconShowFlag;

    private static int GetJobPopupIconShowFlag(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetJobPopupIconShowFlag is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		bool ret =csLuaSelf.GetJobPopupIconShowFlag(a0);
		
		// One integer in and one boolean out. For obj:GetJobPopupIconShowFlag(2), the controller
		// is asked about 2.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[197]
    // MonologueSetBg
    private static CSharpFunctionDelegate _m_MonologueSetBg_145_ = MonologueSetBg;

    private static int MonologueSetBg(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("MonologueSetBg is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		int a0 = lua.ToInteger(2);
		lua.SetTop(0);

		// One integer from slot 2. For obj:MonologueSetBg(5), a0 = 5.
		csLuaSelf.MonologueSetBg(a0);
		return 0;
    }

    // Method[198]
    // MonologueSetBgSizeRatio
    private static CSharpFunctionDelegate _m_MonologueSetBgSizeRatio_146_ = MonologueSetBgSizeRatio;

    private static int MonologueSetBgSizeRatio(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("MonologueSetBgSizeRatio is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		lua.SetTop(0);

		// One number from slot 2. For obj:MonologueSetBgSizeRatio(0.75), a0 = 0.75f, which is
		// exact in a float.
		csLuaSelf.MonologueSetBgSizeRatio(a0);
		return 0;
    }

    // Method[199]
    // MonologueAddTextData
    private static CSharpFunctionDelegate _m_MonologueAddTextData_147_ = MonologueAddTextData;

    private static int MonologueAddTextData(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("MonologueAddTextData is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		string a0 = lua.ToString(2);
		lua.SetTop(0);

		// One string from slot 2. Each call forwards a single string, so several lines of text
		// need several calls.
		csLuaSelf.MonologueAddTextData(a0);
		return 0;
    }

    // Method[200]
    // MonologuePlay
    private static CSharpFunctionDelegate _m_MonologuePlay_148_ = MonologuePlay;

    private static int MonologuePlay(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("MonologuePlay is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Self-only wrapper with no return value.
		csLuaSelf.MonologuePlay();
		return 0;
    }

    // Method[201]
    // IsMonologuePlaying
    private static CSharpFunctionDelegate _m_IsMonologuePlaying_149_ = IsMonologuePlaying;

    private static int IsMonologuePlaying(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsMonologuePlaying is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		bool ret =csLuaSelf.IsMonologuePlaying();
		
		// One boolean back, with no arguments read beyond self.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[202]
    // IsLoadingMonologueBg
    private static CSharpFunctionDelegate _m_IsLoadingMonologueBg_150_ = IsLoadingMonologueBg;

    private static int IsLoadingMonologueBg(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsLoadingMonologueBg is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		bool ret =csLuaSelf.IsLoadingMonologueBg();
		
		// One boolean back. Unlike MonologueSetBg, it reads no integer.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[204]
    // LoadMovie
    private static CSharpFunctionDelegate _m_LoadMovie_151_ = LoadMovie;

    private static int LoadMovie(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadMovie is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		string a0 = lua.ToString(2);
		lua.SetTop(0);

		// One string from slot 2. A nil or missing argument passes null.
		csLuaSelf.LoadMovie(a0);
		return 0;
    }

    // Method[205]
    // LoadMovieWithBgm
    private static CSharpFunctionDelegate _m_LoadMovieWithBgm_152_ = LoadMovieWithBgm;

    private static int LoadMovieWithBgm(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadMovieWithBgm is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		string a0 = lua.ToString(2);
		string a1 = lua.ToString(3);
		lua.SetTop(0);

		// Two strings from slots 2 and 3. For obj:LoadMovieWithBgm("m", "b"), a0 = "m" and a1 =
		// "b". A missing second string passes null.
		csLuaSelf.LoadMovieWithBgm(a0, a1);
		return 0;
    }

    // Method[206]
    // IsMovieReady
    private static CSharpFunctionDelegate _m_IsMovieReady_153_ = IsMovieReady;

    private static int IsMovieReady(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsMovieReady is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		bool ret =csLuaSelf.IsMovieReady();
		
		// One boolean back, with no arguments read.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[207]
    // PlayMovie
    private static CSharpFunctionDelegate _m_PlayMovie_154_ = PlayMovie;

    private static int PlayMovie(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("PlayMovie is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// PlayMovie's own boolean result is returned, so the script can branch on whether playback
		// began.
		bool ret =csLuaSelf.PlayMovie();
		
		lua.PushBoolean(ret);

		// One value is returned, the boolean pushed above.
		return 1;
    }

    // Method[208]
    // IsPlayMovie
    private static CSharpFunctionDelegate _m_IsPlayMovie_155_ = IsPlayMovie;

    private static int IsPlayMovie(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsPlayMovie is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		bool ret =csLuaSelf.IsPlayMovie();
		
		// One boolean back. It is separate from PlayMovie's own result.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[210]
    // LoadScoreUI
    private static CSharpFunctionDelegate _m_LoadScoreUI_156_ = LoadScoreUI;

    private static int LoadScoreUI(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadScoreUI is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		float a0 = (float)lua.ToNumber(2);
		lua.SetTop(0);

		// Takes a number, not an integer. For obj:LoadScoreUI(2), a0 is 2f.
		csLuaSelf.LoadScoreUI(a0);
		return 0;
    }

    // Method[211]
    // StartScoreUI
    private static CSharpFunctionDelegate _m_StartScoreUI_157_ = StartScoreUI;

    private static int StartScoreUI(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("StartScoreUI is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		// Self-only wrapper with no return value.
		csLuaSelf.StartScoreUI();
		return 0;
    }

    // Method[212]
    // IsScoreUIFinish
    private static CSharpFunctionDelegate _m_IsScoreUIFinish_158_ = IsScoreUIFinish;

    private static int IsScoreUIFinish(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsScoreUIFinish is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		lua.SetTop(0);

		bool ret =csLuaSelf.IsScoreUIFinish();
		
		// One boolean back, with no arguments read beyond self.
		lua.PushBoolean(ret);

		return 1;
    }

    // Method[215]
    // SetBackGround
    private static CSharpFunctionDelegate _m_SetBackGround_159_ = SetBackGround;

    private static int SetBackGround(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetBackGround is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		string a0 = lua.ToString(2);
		lua.SetTop(0);

		// One string from slot 2. A nil or missing argument passes null.
		csLuaSelf.SetBackGround(a0);
		return 0;
    }

    // Method[216]
    // Set_Canvas
    private static CSharpFunctionDelegate _m_Set_Canvas_160_ = Set_Canvas;

    /// <summary>
    /// This is a property setter. The stack is not cleared and the method returns 0, so the script
    /// gets nothing back.
    /// </summary>
    private static int Set_Canvas(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Set_Canvas is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		// With "as", anything other than a CpCanvas, including nil, assigns null to the property.
		csLuaSelf.Canvas = lua.ToObject(2) as CpCanvas;
		// Lua uses only the returned count, so the self table and the argument still on the stack
		// are discarded, not returned.
		return 0;
    }

    // Method[217]
    // Set_BgCanvas
    private static CSharpFunctionDelegate _m_Set_BgCanvas_161_ = Set_BgCanvas;

    private static int Set_BgCanvas(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Set_BgCanvas is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		// The same conversion as Set_Canvas, applied to BgCanvas. Scripts call it as
		// obj:Set_BgCanvas(c), with the canvas in slot 2.
		csLuaSelf.BgCanvas = lua.ToObject(2) as CpCanvas;
		return 0;
    }

    // Method[218]
    // Get_ImageEffect
    private static CSharpFunctionDelegate _m_Get_ImageEffect_162_ = Get_ImageEffect;

    private static int Get_ImageEffect(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ImageEffect is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		// The property value is pushed with the "CpAdventureImageEffect" type tag, so scripts must
		// use that module's methods on it.
		CpLuaStackControl.PushInstance(lua, "CpAdventureImageEffect", csLuaSelf.ImageEffect);

		// There is no null check here, unlike Get_AdventureCamera. A null ImageEffect goes to
		// PushInstance as it is.
		return 1;
    }

    // Method[220]
    // Get_AdventureCamera
    private static CSharpFunctionDelegate _m_Get_AdventureCamera_164_ = Get_AdventureCamera;

    private static int Get_AdventureCamera(ILuaState lua)
    {
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AdventureCamera is function not static.");
		}

		SELLEVIK.Chopin.CpAdventureControler csLuaSelf = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpAdventureControler;
		// A null camera is pushed as nil, so scripts can test it before use.
		if (csLuaSelf.AdventureCamera == null) {
			lua.PushNil();
		} else {
			// Unlike the other getters, this pushes light userdata with no type tag attached.
			// Scripts can hold it and pass it on, but cannot call methods through this binding's
			// metatables.
			lua.PushLightUserData(csLuaSelf.AdventureCamera);
		}
		// Both branches push exactly one value before this return.
		return 1;
    }
}
