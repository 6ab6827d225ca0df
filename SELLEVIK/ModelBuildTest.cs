/*
 * A Unity test harness lets a user pick a row of a model-build test table by index, build a
 * character model from that row, and view it. Start registers a decrypted Lua pack, clones the
 * animator controllers, and wires the serialized master tables into static accessors before
 * showing the GUI. OnGUI edits the index and, when a create button is pressed, starts
 * CreateOsanai: it replaces any previous model, builds through the factory, and requests a reload
 * with this object as listener. OnComplete_CharacterModelBuild then parents the model under the
 * locator and shows it. Update runs whichever per-mode delegate the ModeChange methods last set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Graphic;

using System.Text.RegularExpressions;

/// <summary>
/// Serves as the builder's listener, because CreateOsanai and ReCreateOsanai pass this object to
/// RequestReload.
/// </summary>
public class ModelBuildTest : MonoBehaviour, ICpCharacterModelBuilderListener {
	// 離散パス
	readonly string kLuaPackFileName = "lua_pack.bin";

	[SerializeField]
	private int face_index_ = 5;

	private CpCharacterModelBuilder builder_;
	/// <summary>
	/// Holds the row count once Start finishes. While it is -1, every parsed value is at least -1,
	/// so OnGUI rejects all typed input.
	/// </summary>
	private int limit_index_ = -1;

	/// <summary>
	/// Mirrors the animator's "Move" bool. CreateOsanai resets it to false for each new model.
	/// </summary>
	private bool is_walking_;

	private GUIStyle gui_style_text_;
	private GUIStyle gui_style_button_;
	/// <summary>
	/// Raw text of the index field, parsed again on every OnGUI pass.
	/// </summary>
	private string str_text_field_ =  string.Empty;

	/// <summary>
	/// Build info from the last create. It is kept so the armor button can edit it and reload the
	/// same builder.
	/// </summary>
	private CpModelBuildingInfomation build_info_;
	/// <summary>
	/// Holds the armor id not currently applied. Each press of the armor button swaps it with
	/// build_info_'s armor id.
	/// </summary>
	private int tmp_armor_equip_id_;

	[SerializeField]
	private RuntimeAnimatorController equipment_controller_prefab_;

	/// <summary>
	/// Clone of the prefab made in Start. If the prefab is unassigned this stays null, and the
	/// matching create button does nothing.
	/// </summary>
	private RuntimeAnimatorController equipment_controller_;

	[SerializeField]
	private RuntimeAnimatorController field_controller_prefab_;

	private RuntimeAnimatorController field_controller_;

	[SerializeField]
	private ModelBuildTest_Input input_script_;

	/// <summary>
	/// The current mode's per-frame handler. The ModeChange methods replace it rather than add to
	/// it, and it stays null until Start calls ModeChangeGUI.
	/// </summary>
	private event System.Action	update_func_;
	
	//! モデル構築テスト表アセット
	[SerializeField]
	private TextAsset model_build_test_table_asset_;
	//! 民族表アセット
	[SerializeField]
	private TextAsset tribe_table_asset_;
	//! 民族地表アセット
	[SerializeField]
	private TextAsset tribe_surface_table_asset_;
	//! モデル表現-装備表アセット
	[SerializeField]
	private TextAsset model_equipment_table_asset_;
	//! モデル表現-フィールド装備表アセット
	[SerializeField]
	private TextAsset model_field_equipment_table_asset_;
	//! モデル表現-民族表アセット
	[SerializeField]
	private TextAsset model_tribe_table_asset_;
	//! モデル表現-髪型表アセット
	[SerializeField]
	private TextAsset model_tribe_hair_table_asset_;
	//! モデル現-フィールド民族表アセット
	[SerializeField]
	private TextAsset model_field_tribe_table_asset_;
	//! モデル現-フィールド髪型表アセット
	[SerializeField]
	private TextAsset model_field_tribe_hair_table_asset_;
	//! 装備服装表アセット
	[SerializeField]
	private TextAsset model_kind_table_asset_;
	//! 装備表アセット
	[SerializeField]
	private TextAsset equipment_table_asset_;
	
	//! モデル構築テスト表
	[SerializeField]
	private ModelbuildTestTable modelbuild_table_;
	//! 民族表アセット
	[SerializeField]
	private TribeTable tribe_table_;
	//! 装備表
	[SerializeField]
	private EquipmentTable equipment_table_;
	//! 装備服装表アセット
	[SerializeField]
	private EquipmentKindTable equipment_kind_table_;
	//! 民族地表アセット
	[SerializeField]
	private TribeSurfaceTable tribe_surface_table_;
	//! モデル表現-装備表
	[SerializeField]
	private ModelEquipmentTable model_equipment_table_;
	//! モデル表現-フィールド装備表
	[SerializeField]
	private ModelFieldEquipmentTable model_field_equipment_table_;
	//! モデル表現-民族表
	[SerializeField]
	private ModelTribeTable model_tribe_table_;
	//! モデル表現-髪型表
	[SerializeField]
	private ModelTribeHairTable model_tribe_hair_table_;
	//! モデル現-フィールド民族表
	[SerializeField]
	private ModelFieldTribeTable model_field_tribe_table_;
	//! モデル現-フィールド髪型表
	[SerializeField]
	private ModelFieldTribeHairTable model_field_tribe_hair_table_;

	//!キャラクターオブジェクトまでのコンポーネント
	[SerializeField]
	private Transform transform_model_locator_;

	/// <summary>
	/// Accepts only text made entirely of ASCII or full-width digits and returns -1 for anything
	/// else. For example, "１２" gives 2 matches for length 2, becomes "12", and returns 12, while
	/// "1a" returns -1.
	/// </summary>
	private int ConvertIntFromText(string text){
		Regex re = new Regex("[0-9０-９]");
		MatchCollection  matches = re.Matches(text);
		// Fewer matches than characters means at least one non-digit, so the text is rejected.
		if(text.Length != matches.Count) {
			return -1;
		}

		// Subtracting the full-width zero's code gives the digit's offset, which is added to ASCII
		// '0' to turn each full-width digit into its ASCII form.
		string reusltStr = Regex.Replace(text, "[０-９]", m => ((char)(m.Value[0] - '０' + '0')).ToString());
		int resultInt	 = -1;
		// Empty text passes the digit check with 0 matches, and too many digits overflow Int32.
		// Convert throws in both cases, and the catch turns either into -1.
		try {
			resultInt = Convert.ToInt32(reusltStr);
		}
		catch(Exception) {
			resultInt = -1;
		}
		return resultInt;
	}

	/// <summary>
	/// Runs after a requested reload completes. Passing false to SetParent keeps the model's local
	/// transform under the locator, and activating it undoes the SetActive(false) in CreateOsanai.
	/// </summary>
	public void OnComplete_CharacterModelBuild(object user_data)
	{
		Transform trans_model = builder_.Character.gameObject.GetComponent<Transform>();
		trans_model.SetParent(transform_model_locator_, false);
		// 地上からはじまるので色的にはおかしいが、初期表示として表示に変更
		builder_.Character.gameObject.SetActive (true);

	}
	
	public void OnFaild_CharacterModelBuild(object user_data)
	{
	}

	// Use this for initialization
	IEnumerator Start(){
		// Each setup step is followed by a one-frame wait before the next one starts.
		MountLua();
		yield return new WaitForEndOfFrame();
		MountMaster();
		yield return new WaitForEndOfFrame();

		if (equipment_controller_prefab_ != null) {
			equipment_controller_ = Instantiate (equipment_controller_prefab_);
		}
		if (field_controller_prefab_ != null) {
			field_controller_ = Instantiate (field_controller_prefab_);
		}
	
		// The static accessors and factory master data must be set here before any CreateOsanai
		// call uses them.
		SetupMasterTable();
	
		// Setting the row count here is what lets OnGUI start accepting typed indices.
		limit_index_ = modelbuild_table_.GetAllData.Count;
		// Seeds the text field with the inspector's index so the step buttons work at once.
		str_text_field_ = face_index_.ToString();

		// GUI表示・モデルは非表示に
		ModeChangeGUI ();
	}

	/// lua ファイルのロード
	void MountLua(){
		// Reads the encrypted pack through CpAesDecryptor and registers a pack loader built from
		// the decrypted bytes. Any exception is caught, so Start still continues.
		try{
			
			// personal資源をMount（生成済みbinファイル)
			string path	   = Application.persistentDataPath + "/";
			string filename= kLuaPackFileName;
			CpAesDecryptor decryptor = new CpAesDecryptor(path, filename);
			if(!decryptor.Exists){
			}
			byte[] decrypt_code = decryptor.Read();
			CpLuaFileUtility.AddLoader(new CpLuaPackLoader(decrypt_code));
		}
		catch(System.Exception){ 
		}
	}
	
	void MountMaster(){
	}
	
	void OnGUI(){
		// ViewMode時はGUI無効
		if(input_script_.enabled) {
			return;
		}

		// The styles are created lazily here because GUI.skin can only be read inside OnGUI.
		if(gui_style_text_ == null) {
			gui_style_text_ = new GUIStyle(GUI.skin.textField);
			gui_style_text_.fontSize = 36;
		}
		if(gui_style_button_ == null) {
			gui_style_button_ = new GUIStyle(GUI.skin.button);
			gui_style_button_.fontSize = 36;
		}
		// Max and a null controller mean no create button was pressed this pass. The null
		// controller is what the end of this method checks.
		CpCharacterModelFactory.BuilderType create_builder_type = CpCharacterModelFactory.BuilderType.Max;
		RuntimeAnimatorController anim_controller = null;

		// The screen pixel size of the main camera's full viewport. Widths and heights below are
		// fractions of it, so a 1080-pixel-high screen gives 135-pixel step buttons at 0.125.
		Vector3 size = Camera.main.ViewportToScreenPoint(Vector3.one);
		int convert_result_int = -1;

		// 番号指定テキストフィールド 
		GUILayout.BeginHorizontal();
		str_text_field_ = GUILayout.TextField(str_text_field_, gui_style_text_, GUILayout.MinHeight(size.y * 0.0625f));
		convert_result_int = ConvertIntFromText(str_text_field_);
		// Out-of-range values are treated as invalid. face_index_ changes only on valid text, so
		// bad input keeps the previous index.
		if(convert_result_int >= limit_index_) {
			convert_result_int = -1;
		}
		if(convert_result_int != -1) {
			face_index_ = convert_result_int;
		}
		GUILayout.EndHorizontal();
		
		// 1ずつ
		GUILayout.BeginHorizontal(GUILayout.MinWidth(size.x));
		GUILayout.FlexibleSpace();
		// The step buttons act only while the text is valid. Stepping down wraps to the end: with
		// 25 rows, index 0 becomes 24.
		if(GUILayout.Button("−１", gui_style_button_, GUILayout.MinWidth(size.x*0.25f), GUILayout.MinHeight(size.y * 0.125f))){
			if(convert_result_int != -1) {
				--face_index_;
				if(face_index_ < 0) {
					face_index_ = limit_index_ - 1;
				}
				str_text_field_ = face_index_.ToString();
			}
		}
		GUILayout.FlexibleSpace();
		// Stepping up wraps to the start: with 25 rows, index 24 becomes 0.
		if(GUILayout.Button("＋１", gui_style_button_, GUILayout.MinWidth(size.x*0.25f), GUILayout.MinHeight(size.y * 0.125f))){
			if(convert_result_int != -1) {
				++face_index_;
				if(face_index_ >= limit_index_) {
					face_index_ = 0;
				}

				str_text_field_ = face_index_.ToString();
			}
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		// 10ずつ
		GUILayout.BeginHorizontal(GUILayout.MinWidth(size.x));
		GUILayout.FlexibleSpace();
		// On underflow this jumps to the last block of ten while keeping the units digit. With 25
		// rows, index 3 goes to 20 + 3 = 23, and index 7 gives 27, which is out of range, so it
		// steps back to 17.
		if(GUILayout.Button("−１０", gui_style_button_, GUILayout.MinWidth(size.x*0.25f), GUILayout.MinHeight(size.y * 0.125f))){
			if(convert_result_int != -1) {
				convert_result_int -= 10;
				if(convert_result_int < 0) {
					convert_result_int = (limit_index_ / 10) * 10 + (face_index_ % 10);
					if(convert_result_int >= limit_index_) {
						convert_result_int -= 10;
					}
				}
				face_index_ = convert_result_int;
				str_text_field_ = face_index_.ToString();
			}
		}
		GUILayout.FlexibleSpace();
		// On overflow this keeps only the units digit. With 25 rows, index 17 becomes 27, which is
		// too big, so it becomes 7.
		if(GUILayout.Button("＋１０", gui_style_button_, GUILayout.MinWidth(size.x*0.25f), GUILayout.MinHeight(size.y * 0.125f))){
			if(convert_result_int != -1) {
				convert_result_int += 10;
				if(convert_result_int >= limit_index_) {
					convert_result_int = (face_index_ % 10);
				}
				face_index_ = convert_result_int;
				str_text_field_ = face_index_.ToString();
			}
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		// 生成ボタン
		GUILayout.BeginHorizontal(GUILayout.MinWidth(size.x));
		GUILayout.FlexibleSpace();
		// These buttons only choose a builder type and controller. The build itself starts at the
		// end of OnGUI.
		if(GUILayout.Button("Create Equipment", gui_style_button_, GUILayout.MinWidth(size.x*0.375f), GUILayout.MinHeight(size.y * 0.125f))){
			create_builder_type = CpCharacterModelFactory.BuilderType.Equipment;
			anim_controller = equipment_controller_;
		}
		GUILayout.FlexibleSpace();

		if(GUILayout.Button("Create Field", gui_style_button_, GUILayout.MinWidth(size.x*0.375f), GUILayout.MinHeight(size.y * 0.125f))){
			create_builder_type = CpCharacterModelFactory.BuilderType.Field;
			anim_controller = field_controller_;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		// 閉じるボタン
		GUILayout.BeginHorizontal(GUILayout.MinWidth(size.x));
		GUILayout.FlexibleSpace();
		// Switches to view mode without building anything, which also hides this GUI.
		if(GUILayout.Button("Close", gui_style_button_, GUILayout.MinWidth(size.x*0.75f), GUILayout.MinHeight(size.y * 0.125f))){
			ModeChangeView ();
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		// カメラ初期化ボタン
		GUILayout.BeginHorizontal(GUILayout.MinWidth(size.x));
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Reset Camera Setting", gui_style_button_, GUILayout.MinWidth(size.x*0.75f), GUILayout.MinHeight(size.y * 0.0625f))){
			input_script_.ResetCamera ();
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		// アニメ：Walkモード
		GUILayout.BeginHorizontal(GUILayout.MinWidth(size.x));
		GUILayout.FlexibleSpace();
		string walk_text = is_walking_ ? "止まる" : "歩く";
		if(GUILayout.Button(walk_text, gui_style_button_, GUILayout.MinWidth(size.x*0.75f), GUILayout.MinHeight(size.y * 0.0625f))){
			// Takes effect only after a model has been created, since both builder_ and
			// build_info_ are set by CreateOsanai.
			if(builder_ != null && build_info_ != null) {
				is_walking_ = !is_walking_;
				builder_.Character.ActiveAnimator.SetBool("Move", is_walking_);
			}
		}

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		// モデルの装備切り替えテスト
		GUILayout.BeginHorizontal(GUILayout.MinWidth(size.x));
		GUILayout.FlexibleSpace();
		// The label names the action a press will take. When the held id is NONE, a press removes
		// the current armor.
		string equip_armor_text = tmp_armor_equip_id_ == (int) EquipmentArmor.EquipmentArmor_NONE ? "鎧を外す" : "鎧を装備";
		if(GUILayout.Button(equip_armor_text, gui_style_button_, GUILayout.MinWidth(size.x*0.75f), GUILayout.MinHeight(size.y * 0.0625f))){
			if(builder_ != null && build_info_ != null) {
				// Swaps the applied and held armor ids, then reloads the existing builder with the
				// edited info.
				int	tmp				= build_info_.EquipmentInfo.ArmorEquipId;
				build_info_.EquipmentInfo.ArmorEquipId	= tmp_armor_equip_id_;
				tmp_armor_equip_id_		= tmp;
				StartCoroutine(ReCreateOsanai());
			}

		}

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		// OSANAIモデル生成＋ウェイトで行わないとエラーになった
		if(anim_controller != null) {
			// Sets the no-op update handler until CreateOsanai ends by calling ModeChangeView.
			ModeChangeNone();
			StartCoroutine(CreateOsanai(create_builder_type, anim_controller));
		}
	}

	IEnumerator CreateOsanai(CpCharacterModelFactory.BuilderType type, RuntimeAnimatorController animator_controller) {
		// 既存のモデルがあったら削除する
		if(builder_ != null) {
			// The previous model's object is destroyed before a new builder replaces builder_.
			Destroy (builder_.Character.gameObject);
		}

		// GUIの設定をリセット
		is_walking_ = false;

		// 番号から要素を取り出す
		ModelbuildTestTable.ModelbuildTestData   face = modelbuild_table_.GetAllData[face_index_];

		// 抜き出した要素から
		TribeTable.TribeData tribe_data = GetTribeInfoAtTribeId(face.TribeId);

		// モデルビルダーを取る
		string model_name 	  = "Osanai";
		// If no tribe row matches, this reads the root bone of a freshly constructed TribeData.
		string root_bone	  = tribe_data.root_bone_;

		// The model name is a fixed literal. The builder type and controller come from the pressed
		// button.
		builder_ = CpCharacterModelFactory.CreateCharacterModelBuilder(type, model_name, root_bone, animator_controller);

		yield return new WaitForEndOfFrame();

		// キャラ生成中は非表示に
		builder_.Character.gameObject.SetActive (false);
	
		yield return new WaitForEndOfFrame();

		// 以下、モデルのコンポーネント付け
		build_info_ = CreateModelBuildInfo(face);
		// Passing this object as listener routes completion to OnComplete_CharacterModelBuild.
		builder_.RequestReload(build_info_, null, this);
	
		yield return new WaitForEndOfFrame();
		
		// 位置調整
		Transform trans_model = builder_.Character.gameObject.GetComponent<Transform>();

		// Resets the local transform one frame after the reload request.
		trans_model.localPosition 	= Vector3.zero;
		trans_model.localRotation 	= Quaternion.identity;
		trans_model.localScale		= Vector3.one;

		// Resets the armor toggle, so its first press removes the row's armor.
		tmp_armor_equip_id_ = (int)EquipmentArmor.EquipmentArmor_NONE;

		// モデル表示して、アプリケーションモードを変更
		ModeChangeView ();
	}

	/// <summary>
	/// Reloads the existing builder with the current build_info_ without destroying the model.
	/// Completion reparents and reactivates it again.
	/// </summary>
	IEnumerator ReCreateOsanai() {
		yield return new WaitForEndOfFrame();

		// 以下、モデルのコンポーネント付け
		builder_.RequestReload(build_info_, null, this);
	
		yield return new WaitForEndOfFrame();
	}

	// フェイス情報からモデル情報にセット
	CpModelBuildingInfomation CreateModelBuildInfo(ModelbuildTestTable.ModelbuildTestData face_info) {
		// Copies the row's avatar and equipment fields into a new build info. The right weapon
		// becomes the main weapon and the left weapon becomes the shield.
		CpModelBuildingInfomation build_info = new CpModelBuildingInfomation();
		// 基礎情報

		build_info.AvatarInfo.Tribe				= face_info.TribeId;
		build_info.AvatarInfo.Gender			= face_info.SexType;
		build_info.AvatarInfo.HairType			= face_info.HairType;
		build_info.AvatarInfo.HairPalette		= face_info.HairPalette;
		build_info.AvatarInfo.EyeType			= face_info.EyeType;
		build_info.AvatarInfo.EyePalette		= face_info.EyePalette;
		build_info.AvatarInfo.SurfacePalette	= face_info.SurfPalette;
		build_info.AvatarInfo.HairPalette		= face_info.HairPalette;
		build_info.AvatarInfo.EyePalette		= face_info.EyePalette;

		// 装備
		build_info.EquipmentInfo.ArmorEquipId		= face_info.ArmorEquipment;

		build_info.EquipmentInfo.HeadEquipId		= face_info.HeadEquipment;

		build_info.EquipmentInfo.GauntletEquipId	= face_info.GauntletEquipment; 

		build_info.EquipmentInfo.BootsEquipId		= face_info.BootsEquipment;

		build_info.EquipmentInfo.MainWeaponId		= face_info.RightWeapon;

		build_info.EquipmentInfo.ShieldEquipId		= face_info.LeftWeapon;

		return build_info;
	}
	
	// アプリケーションモードの切り替え
	// GUI表示モード
	void ModeChangeNone() {
		// Of the three modes, only view mode enables input_script_, which also suppresses OnGUI.
		input_script_.enabled = false;

		update_func_	  =  Update_None;
	}

	void ModeChangeGUI() {
		input_script_.enabled = false;

		update_func_	  =  Update_GUI;
	}

	void ModeChangeView(){
		input_script_.enabled = true;

		update_func_	  =  Update_ModelView;
	}

	// Update is called once per frame
	void Update () {
		// Does nothing until Start selects the first mode.
		if(update_func_ != null) {
			update_func_();
		}
	}

	// フレーム更新　何もしない
	void Update_None() {
	}
	
	// フレーム更新　設定GUI表示モード
	void Update_GUI() {
	}

	// フレーム更新　操作中＆キャラ表示状態
	void Update_ModelView() {
		// Returns to GUI mode when any touch begins while three or more fingers are down. For
		// example, holding two fingers and then touching a third switches modes.
		bool is_touch_begin = false;
		foreach(Touch t in Input.touches) {
			is_touch_begin |= TouchPhase.Began == t.phase;
		}

		// タッチ開始 && タッチ中の指の数が3以上
		if(is_touch_begin && 3 <= Input.touches.Length) {
			// コントローラー表示モードに変更
			ModeChangeGUI ();
			return;
		}
	}

	static MatchEvaluator bbs;

	/// <summary>
	/// Does a linear search and takes the first row whose id matches. If none matches, it returns a
	/// new default TribeData.
	/// </summary>
	protected TribeTable.TribeData GetTribeInfoAtTribeId(int tribe_id) {
		TribeTable.TribeData result = new TribeTable.TribeData();
		
		// ひとつずつ民族表データを持ってくる
		foreach(TribeTable.TribeData tmp in tribe_table_.GetAllData) {
			// IDが引数のと指定と同じならセットして終了
			if(tribe_id == tmp.TribeId) {
				result = tmp;
				break;
			}
		}
		return result;
	}

	/// 各マスターデータの初期化
	protected void SetupMasterTable () {
		// ---------------------------------------------------------------------------------------	
		// 地表
		CpAbilityTableAccessor.TribeSurfaceInfoTable = tribe_surface_table_;
		
		// 装備
		CpEquipTableAccessor.EquipTable = equipment_table_;
		// 種類
        CpEquipTableAccessor.EquipKindTable = equipment_kind_table_;

		// ---------------------------------------------------------------------------------------	
		// モデル生成テーブル
		// 装備モデル
		CpModelResourceTableAccessor.ModelEquipmentTable = model_equipment_table_;
		// フィールド装備モデル
		CpModelResourceTableAccessor.ModelFieldEquipmentTable  = model_field_equipment_table_;

		// 民族
		CpModelResourceTableAccessor.ModelTribeTable = model_tribe_table_;
		// 髪型
		CpModelResourceTableAccessor.ModelTribeHairTable = model_tribe_hair_table_;

		// フィールド民族
		CpModelResourceTableAccessor.ModelFieldTribeTable  = model_field_tribe_table_;
		// フィールド髪型
		CpModelResourceTableAccessor.ModelFieldTribeHairTable = model_field_tribe_hair_table_;

		// ---------------------------------------------------------------------------------------
		// マスターデータ取得先設定
		CpMasterData md= new CpMasterData ();
		// Registers the master data object with the factory, then fills it below.
		CpCharacterModelFactory.MasterData = md;

		// Reads the kind table from the accessor set above, so that assignment must come first.
		md.EquipmentKindTable = CpEquipTableAccessor.EquipKindTable;
		md.EquipmentTable = equipment_table_;
	}
	
	/// 各マスターデータの初期化
	protected void SetupMasterTable_bytes () {
		// Builds each table by unpacking TextAsset bytes with CpInazumaMsgPack instead of using
		// the serialized table fields, then wires the same accessors and master data as
		// SetupMasterTable.
		equipment_table_ 	        = CpInazumaMsgPack.Unpack<EquipmentTable>(equipment_table_asset_.bytes);
		tribe_table_                = CpInazumaMsgPack.Unpack<TribeTable>(tribe_table_asset_.bytes);
		modelbuild_table_		    = CpInazumaMsgPack.Unpack<ModelbuildTestTable>(model_build_test_table_asset_.bytes);

		// ---------------------------------------------------------------------------------------	
		// 地表
		CpAbilityTableAccessor.TribeSurfaceInfoTable = CpInazumaMsgPack.Unpack<TribeSurfaceTable>(tribe_surface_table_asset_.bytes);
		
		// 装備
		CpEquipTableAccessor.EquipTable = equipment_table_;
		// 種類
        CpEquipTableAccessor.EquipKindTable = CpInazumaMsgPack.Unpack<EquipmentKindTable>(model_kind_table_asset_.bytes);

		// ---------------------------------------------------------------------------------------	
		// モデル生成テーブル
		// 装備モデル
		CpModelResourceTableAccessor.ModelEquipmentTable			= CpInazumaMsgPack.Unpack<ModelEquipmentTable>(model_equipment_table_asset_.bytes);
		// フィールド装備モデル
		CpModelResourceTableAccessor.ModelFieldEquipmentTable  		= CpInazumaMsgPack.Unpack<ModelFieldEquipmentTable>(model_field_equipment_table_asset_.bytes);

		// 民族
		CpModelResourceTableAccessor.ModelTribeTable				= CpInazumaMsgPack.Unpack<ModelTribeTable>(model_tribe_table_asset_.bytes);
		// 髪型
		CpModelResourceTableAccessor.ModelTribeHairTable			= CpInazumaMsgPack.Unpack<ModelTribeHairTable>(model_tribe_hair_table_asset_.bytes);

		// フィールド民族
		CpModelResourceTableAccessor.ModelFieldTribeTable  			= CpInazumaMsgPack.Unpack<ModelFieldTribeTable>(model_field_tribe_table_asset_.bytes);
		// フィールド髪型
		CpModelResourceTableAccessor.ModelFieldTribeHairTable 		= CpInazumaMsgPack.Unpack<ModelFieldTribeHairTable>(model_field_tribe_hair_table_asset_.bytes);

		// ---------------------------------------------------------------------------------------
		// マスターデータ取得先設定
		CpMasterData md= new CpMasterData ();
		CpCharacterModelFactory.MasterData = md;

		// Takes the kind table just unpacked into the accessor.
		md.EquipmentKindTable = CpEquipTableAccessor.EquipKindTable;
		md.EquipmentTable = equipment_table_;
	}
}
