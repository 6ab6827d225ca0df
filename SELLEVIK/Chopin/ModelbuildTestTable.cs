using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// m詳細モデルテストテーブルのためのクラスです
/// </summary>
public class ModelbuildTestTable : CpMasterTable
{
	/// <summary>
	/// m詳細モデルテストテーブルのためのクラスです
	/// </summary>
	[System.Serializable]
	[CpLuaClass("ModelbuildTestData")]
	public class ModelbuildTestData
	{
		/// <summary>
		/// 顔IDのためのフィールドです
		/// 顔ID
		/// </summary>
		[CpSerializeField(0, "0")]	// 「顔ID」
		public int face_id_;
		/// <summary>
		/// 顔IDのためのプロパティです
		/// </summary>
		public int FaceId { get { return face_id_; } }
		
		/// <summary>
		/// 顔名称のためのフィールドです
		/// 顔名称
		/// </summary>
		[CpSerializeField(1, "1")]	// 「顔名称」
		public string name_ = string.Empty;
		/// <summary>
		/// 顔名称のためのプロパティです
		/// </summary>
		public string Name { get { return name_; } }
		
		/// <summary>
		/// レベルのためのフィールドです
		/// レベル
		/// </summary>
		[CpSerializeField(2, "2")]	// 「レベル」
		public int lv_;
		/// <summary>
		/// レベルのためのプロパティです
		/// </summary>
		public int Lv { get { return lv_; } }
		
		/// <summary>
		/// 職業IDのためのフィールドです
		/// 職業ID
		/// </summary>
		[CpSerializeField(3, "3")]	// 「職業ID」
		public int job_id_;
		/// <summary>
		/// 職業IDのためのプロパティです
		/// </summary>
		public int JobId { get { return job_id_; } }
		
		/// <summary>
		/// 種族IDのためのフィールドです
		/// 種族ID
		/// </summary>
		[CpSerializeField(4, "4")]	// 「種族ID」
		public int tribe_id_;
		/// <summary>
		/// 種族IDのためのプロパティです
		/// </summary>
		public int TribeId { get { return tribe_id_; } }
		
		/// <summary>
		/// 性別のためのフィールドです
		/// 性別
		/// </summary>
		[CpSerializeField(5, "5")]	// 「性別」
		public int sex_type_;
		/// <summary>
		/// 性別のためのプロパティです
		/// </summary>
		public int SexType { get { return sex_type_; } }
		
		/// <summary>
		/// 肌色のためのフィールドです
		/// 肌色
		/// </summary>
		[CpSerializeField(6, "6")]	// 「肌色」
		public int surf_palette_;
		/// <summary>
		/// 肌色のためのプロパティです
		/// </summary>
		public int SurfPalette { get { return surf_palette_; } }
		
		/// <summary>
		/// 髪型のためのフィールドです
		/// 髪型
		/// </summary>
		[CpSerializeField(7, "7")]	// 「髪型」
		public int hair_type_;
		/// <summary>
		/// 髪型のためのプロパティです
		/// </summary>
		public int HairType { get { return hair_type_; } }
		
		/// <summary>
		/// 髪パレットのためのフィールドです
		/// 髪パレット
		/// </summary>
		[CpSerializeField(8, "8")]	// 「髪パレット」
		public int hair_palette_;
		/// <summary>
		/// 髪パレットのためのプロパティです
		/// </summary>
		public int HairPalette { get { return hair_palette_; } }
		
		/// <summary>
		/// 眼のためのフィールドです
		/// 眼
		/// </summary>
		[CpSerializeField(9, "9")]	// 「眼」
		public int eye_type_;
		/// <summary>
		/// 眼のためのプロパティです
		/// </summary>
		public int EyeType { get { return eye_type_; } }
		
		/// <summary>
		/// 瞳パレットのためのフィールドです
		/// 瞳パレット
		/// </summary>
		[CpSerializeField(10, "10")]	// 「瞳パレット」
		public int eye_palette_;
		/// <summary>
		/// 瞳パレットのためのプロパティです
		/// </summary>
		public int EyePalette { get { return eye_palette_; } }
		
		/// <summary>
		/// HPのためのフィールドです
		/// HP
		/// </summary>
		[CpSerializeField(11, "11")]	// 「HP」
		public int hp_;
		/// <summary>
		/// HPのためのプロパティです
		/// </summary>
		public int Hp { get { return hp_; } }
		
		/// <summary>
		/// MPのためのフィールドです
		/// MP
		/// </summary>
		[CpSerializeField(12, "12")]	// 「MP」
		public int mp_;
		/// <summary>
		/// MPのためのプロパティです
		/// </summary>
		public int Mp { get { return mp_; } }
		
		/// <summary>
		/// 力値のためのフィールドです
		/// 力値
		/// </summary>
		[CpSerializeField(13, "13")]	// 「力値」
		public int str_;
		/// <summary>
		/// 力値のためのプロパティです
		/// </summary>
		public int Str { get { return str_; } }
		
		/// <summary>
		/// 生命力のためのフィールドです
		/// 生命力
		/// </summary>
		[CpSerializeField(14, "14")]	// 「生命力」
		public int vit_;
		/// <summary>
		/// 生命力のためのプロパティです
		/// </summary>
		public int Vit { get { return vit_; } }
		
		/// <summary>
		/// 素早さのためのフィールドです
		/// 素早さ
		/// </summary>
		[CpSerializeField(15, "15")]	// 「素早さ」
		public int agi_;
		/// <summary>
		/// 素早さのためのプロパティです
		/// </summary>
		public int Agi { get { return agi_; } }
		
		/// <summary>
		/// 知力のためのフィールドです
		/// 知力
		/// </summary>
		[CpSerializeField(16, "16")]	// 「知力」
		public int int_;
		/// <summary>
		/// 知力のためのプロパティです
		/// </summary>
		public int Int { get { return int_; } }
		
		/// <summary>
		/// 耐性炎のためのフィールドです
		/// 耐性炎
		/// </summary>
		[CpSerializeField(17, "17")]	// 「耐性炎」
		public int resist_fire_;
		/// <summary>
		/// 耐性炎のためのプロパティです
		/// </summary>
		public int ResistFire { get { return resist_fire_; } }
		
		/// <summary>
		/// 耐性氷のためのフィールドです
		/// 耐性氷
		/// </summary>
		[CpSerializeField(18, "18")]	// 「耐性氷」
		public int resist_ice_;
		/// <summary>
		/// 耐性氷のためのプロパティです
		/// </summary>
		public int ResistIce { get { return resist_ice_; } }
		
		/// <summary>
		/// 耐性風のためのフィールドです
		/// 耐性風
		/// </summary>
		[CpSerializeField(19, "19")]	// 「耐性風」
		public int resist_wind_;
		/// <summary>
		/// 耐性風のためのプロパティです
		/// </summary>
		public int ResistWind { get { return resist_wind_; } }
		
		/// <summary>
		/// 耐性土のためのフィールドです
		/// 耐性土
		/// </summary>
		[CpSerializeField(20, "20")]	// 「耐性土」
		public int resist_earth_;
		/// <summary>
		/// 耐性土のためのプロパティです
		/// </summary>
		public int ResistEarth { get { return resist_earth_; } }
		
		/// <summary>
		/// 耐性雷のためのフィールドです
		/// 耐性雷
		/// </summary>
		[CpSerializeField(21, "21")]	// 「耐性雷」
		public int resist_thunder_;
		/// <summary>
		/// 耐性雷のためのプロパティです
		/// </summary>
		public int ResistThunder { get { return resist_thunder_; } }
		
		/// <summary>
		/// 耐性水のためのフィールドです
		/// 耐性水
		/// </summary>
		[CpSerializeField(22, "22")]	// 「耐性水」
		public int resist_water_;
		/// <summary>
		/// 耐性水のためのプロパティです
		/// </summary>
		public int ResistWater { get { return resist_water_; } }
		
		/// <summary>
		/// 耐性光のためのフィールドです
		/// 耐性光
		/// </summary>
		[CpSerializeField(23, "23")]	// 「耐性光」
		public int resist_light_;
		/// <summary>
		/// 耐性光のためのプロパティです
		/// </summary>
		public int ResistLight { get { return resist_light_; } }
		
		/// <summary>
		/// 耐性闇のためのフィールドです
		/// 耐性闇
		/// </summary>
		[CpSerializeField(24, "24")]	// 「耐性闇」
		public int resist_dark_;
		/// <summary>
		/// 耐性闇のためのプロパティです
		/// </summary>
		public int ResistDark { get { return resist_dark_; } }
		
		/// <summary>
		/// 能力1IDのためのフィールドです
		/// 能力1ID
		/// </summary>
		[CpSerializeField(25, "25")]	// 「能力1ID」
		public int ability_id_1_;
		/// <summary>
		/// 能力1IDのためのプロパティです
		/// </summary>
		public int AbilityId1 { get { return ability_id_1_; } }
		
		/// <summary>
		/// 能力2IDのためのフィールドです
		/// 能力2ID
		/// </summary>
		[CpSerializeField(26, "26")]	// 「能力2ID」
		public int ability_id_2_;
		/// <summary>
		/// 能力2IDのためのプロパティです
		/// </summary>
		public int AbilityId2 { get { return ability_id_2_; } }
		
		/// <summary>
		/// 能力3IDのためのフィールドです
		/// 能力3ID
		/// </summary>
		[CpSerializeField(27, "27")]	// 「能力3ID」
		public int ability_id_3_;
		/// <summary>
		/// 能力3IDのためのプロパティです
		/// </summary>
		public int AbilityId3 { get { return ability_id_3_; } }
		
		/// <summary>
		/// 能力4IDのためのフィールドです
		/// 能力4ID
		/// </summary>
		[CpSerializeField(28, "28")]	// 「能力4ID」
		public int ability_id_4_;
		/// <summary>
		/// 能力4IDのためのプロパティです
		/// </summary>
		public int AbilityId4 { get { return ability_id_4_; } }
		
		/// <summary>
		/// 能力5IDのためのフィールドです
		/// 能力5ID
		/// </summary>
		[CpSerializeField(29, "29")]	// 「能力5ID」
		public int ability_id_5_;
		/// <summary>
		/// 能力5IDのためのプロパティです
		/// </summary>
		public int AbilityId5 { get { return ability_id_5_; } }
		
		/// <summary>
		/// 能力6IDのためのフィールドです
		/// 能力6ID
		/// </summary>
		[CpSerializeField(30, "30")]	// 「能力6ID」
		public int ability_id_6_;
		/// <summary>
		/// 能力6IDのためのプロパティです
		/// </summary>
		public int AbilityId6 { get { return ability_id_6_; } }
		
		/// <summary>
		/// 能力1値のためのフィールドです
		/// 能力1値
		/// </summary>
		[CpSerializeField(31, "31")]	// 「能力1値」
		public int ability_id_1_value_;
		/// <summary>
		/// 能力1値のためのプロパティです
		/// </summary>
		public int AbilityId1Value { get { return ability_id_1_value_; } }
		
		/// <summary>
		/// 能力2値のためのフィールドです
		/// 能力2値
		/// </summary>
		[CpSerializeField(32, "32")]	// 「能力2値」
		public int ability_id_2_value_;
		/// <summary>
		/// 能力2値のためのプロパティです
		/// </summary>
		public int AbilityId2Value { get { return ability_id_2_value_; } }
		
		/// <summary>
		/// 能力3値のためのフィールドです
		/// 能力3値
		/// </summary>
		[CpSerializeField(33, "33")]	// 「能力3値」
		public int ability_id_3_value_;
		/// <summary>
		/// 能力3値のためのプロパティです
		/// </summary>
		public int AbilityId3Value { get { return ability_id_3_value_; } }
		
		/// <summary>
		/// 能力4値のためのフィールドです
		/// 能力4値
		/// </summary>
		[CpSerializeField(34, "34")]	// 「能力4値」
		public int ability_id_4_value_;
		/// <summary>
		/// 能力4値のためのプロパティです
		/// </summary>
		public int AbilityId4Value { get { return ability_id_4_value_; } }
		
		/// <summary>
		/// 能力5値のためのフィールドです
		/// 能力5値
		/// </summary>
		[CpSerializeField(35, "35")]	// 「能力5値」
		public int ability_id_5_value_;
		/// <summary>
		/// 能力5値のためのプロパティです
		/// </summary>
		public int AbilityId5Value { get { return ability_id_5_value_; } }
		
		/// <summary>
		/// 能力6値のためのフィールドです
		/// 能力6値
		/// </summary>
		[CpSerializeField(36, "36")]	// 「能力6値」
		public int ability_id_6_value_;
		/// <summary>
		/// 能力6値のためのプロパティです
		/// </summary>
		public int AbilityId6Value { get { return ability_id_6_value_; } }
		
		/// <summary>
		/// 左武器のためのフィールドです
		/// 左武器
		/// </summary>
		[CpSerializeField(37, "37")]	// 「左武器」
		public int left_weapon_;
		/// <summary>
		/// 左武器のためのプロパティです
		/// </summary>
		public int LeftWeapon { get { return left_weapon_; } }
		
		/// <summary>
		/// 右武器のためのフィールドです
		/// 右武器
		/// </summary>
		[CpSerializeField(38, "38")]	// 「右武器」
		public int right_weapon_;
		/// <summary>
		/// 右武器のためのプロパティです
		/// </summary>
		public int RightWeapon { get { return right_weapon_; } }
		
		/// <summary>
		/// 頭装備のためのフィールドです
		/// 頭装備
		/// </summary>
		[CpSerializeField(39, "39")]	// 「頭装備」
		public int head_equipment_;
		/// <summary>
		/// 頭装備のためのプロパティです
		/// </summary>
		public int HeadEquipment { get { return head_equipment_; } }
		
		/// <summary>
		/// 鎧装備のためのフィールドです
		/// 鎧装備
		/// </summary>
		[CpSerializeField(40, "40")]	// 「鎧装備」
		public int armor_equipment_;
		/// <summary>
		/// 鎧装備のためのプロパティです
		/// </summary>
		public int ArmorEquipment { get { return armor_equipment_; } }
		
		/// <summary>
		/// 篭手装備のためのフィールドです
		/// 篭手装備
		/// </summary>
		[CpSerializeField(41, "41")]	// 「篭手装備」
		public int gauntlet_equipment_;
		/// <summary>
		/// 篭手装備のためのプロパティです
		/// </summary>
		public int GauntletEquipment { get { return gauntlet_equipment_; } }
		
		/// <summary>
		/// ブーツ装備のためのフィールドです
		/// ブーツ装備
		/// </summary>
		[CpSerializeField(42, "42")]	// 「ブーツ装備」
		public int boots_equipment_;
		/// <summary>
		/// ブーツ装備のためのプロパティです
		/// </summary>
		public int BootsEquipment { get { return boots_equipment_; } }
		
		/// <summary>
		/// アクセサリ1のためのフィールドです
		/// アクセサリ1
		/// </summary>
		[CpSerializeField(43, "43")]	// 「アクセサリ1」
		public int accessory1_;
		/// <summary>
		/// アクセサリ1のためのプロパティです
		/// </summary>
		public int Accessory1 { get { return accessory1_; } }
		
		/// <summary>
		/// アクセサリ2のためのフィールドです
		/// アクセサリ2
		/// </summary>
		[CpSerializeField(44, "44")]	// 「アクセサリ2」
		public int accessory2_;
		/// <summary>
		/// アクセサリ2のためのプロパティです
		/// </summary>
		public int Accessory2 { get { return accessory2_; } }
		
		/// <summary>
		/// アクセサリ3のためのフィールドです
		/// アクセサリ3
		/// </summary>
		[CpSerializeField(45, "45")]	// 「アクセサリ3」
		public int accessory3_;
		/// <summary>
		/// アクセサリ3のためのプロパティです
		/// </summary>
		public int Accessory3 { get { return accessory3_; } }
		
		/// <summary>
		/// アクセサリ4のためのフィールドです
		/// アクセサリ4
		/// </summary>
		[CpSerializeField(46, "46")]	// 「アクセサリ4」
		public int accessory4_;
		/// <summary>
		/// アクセサリ4のためのプロパティです
		/// </summary>
		public int Accessory4 { get { return accessory4_; } }
		
		/// <summary>
		/// アクセサリ5のためのフィールドです
		/// アクセサリ5
		/// </summary>
		[CpSerializeField(47, "47")]	// 「アクセサリ5」
		public int accessory5_;
		/// <summary>
		/// アクセサリ5のためのプロパティです
		/// </summary>
		public int Accessory5 { get { return accessory5_; } }
		
		/// <summary>
		/// サブ武器1のためのフィールドです
		/// サブ武器1
		/// </summary>
		[CpSerializeField(48, "48")]	// 「サブ武器1」
		public int sub_weapon1_;
		/// <summary>
		/// サブ武器1のためのプロパティです
		/// </summary>
		public int SubWeapon1 { get { return sub_weapon1_; } }
		
		/// <summary>
		/// サブ武器2のためのフィールドです
		/// サブ武器2
		/// </summary>
		[CpSerializeField(49, "49")]	// 「サブ武器2」
		public int sub_weapon2_;
		/// <summary>
		/// サブ武器2のためのプロパティです
		/// </summary>
		public int SubWeapon2 { get { return sub_weapon2_; } }
		
		/// <summary>
		/// サブ武器3のためのフィールドです
		/// サブ武器3
		/// </summary>
		[CpSerializeField(50, "50")]	// 「サブ武器3」
		public int sub_weapon3_;
		/// <summary>
		/// サブ武器3のためのプロパティです
		/// </summary>
		public int SubWeapon3 { get { return sub_weapon3_; } }
		
		/// <summary>
		/// サブ武器4のためのフィールドです
		/// サブ武器4
		/// </summary>
		[CpSerializeField(51, "51")]	// 「サブ武器4」
		public int sub_weapon4_;
		/// <summary>
		/// サブ武器4のためのプロパティです
		/// </summary>
		public int SubWeapon4 { get { return sub_weapon4_; } }
		
		/// <summary>
		/// サブ武器5のためのフィールドです
		/// サブ武器5
		/// </summary>
		[CpSerializeField(52, "52")]	// 「サブ武器5」
		public int sub_weapon5_;
		/// <summary>
		/// サブ武器5のためのプロパティです
		/// </summary>
		public int SubWeapon5 { get { return sub_weapon5_; } }
		
		/// <summary>
		/// サブ防具1のためのフィールドです
		/// サブ防具1
		/// </summary>
		[CpSerializeField(53, "53")]	// 「サブ防具1」
		public int sub_equipment1_;
		/// <summary>
		/// サブ防具1のためのプロパティです
		/// </summary>
		public int SubEquipment1 { get { return sub_equipment1_; } }
		
		/// <summary>
		/// サブ防具2のためのフィールドです
		/// サブ防具2
		/// </summary>
		[CpSerializeField(54, "54")]	// 「サブ防具2」
		public int sub_equipment2_;
		/// <summary>
		/// サブ防具2のためのプロパティです
		/// </summary>
		public int SubEquipment2 { get { return sub_equipment2_; } }
		
		/// <summary>
		/// サブ防具3のためのフィールドです
		/// サブ防具3
		/// </summary>
		[CpSerializeField(55, "55")]	// 「サブ防具3」
		public int sub_equipment3_;
		/// <summary>
		/// サブ防具3のためのプロパティです
		/// </summary>
		public int SubEquipment3 { get { return sub_equipment3_; } }
		
		/// <summary>
		/// サブ防具4のためのフィールドです
		/// サブ防具4
		/// </summary>
		[CpSerializeField(56, "56")]	// 「サブ防具4」
		public int sub_equipment4_;
		/// <summary>
		/// サブ防具4のためのプロパティです
		/// </summary>
		public int SubEquipment4 { get { return sub_equipment4_; } }
		
		/// <summary>
		/// サブ防具5のためのフィールドです
		/// サブ防具5
		/// </summary>
		[CpSerializeField(57, "57")]	// 「サブ防具5」
		public int sub_equipment5_;
		/// <summary>
		/// サブ防具5のためのプロパティです
		/// </summary>
		public int SubEquipment5 { get { return sub_equipment5_; } }
		
		/// <summary>
		/// AIのためのフィールドです
		/// AI
		/// </summary>
		[CpSerializeField(58, "58")]	// 「AI」
		public string lua_path_ai_ = string.Empty;
		/// <summary>
		/// AIのためのプロパティです
		/// </summary>
		public string LuaPathAi { get { return lua_path_ai_; } }
		
		/// <summary>
		/// ターゲティングのためのフィールドです
		/// ターゲティング
		/// </summary>
		[CpSerializeField(59, "59")]	// 「ターゲティング」
		public string lua_path_target_ = string.Empty;
		/// <summary>
		/// ターゲティングのためのプロパティです
		/// </summary>
		public string LuaPathTarget { get { return lua_path_target_; } }
		
	}

	// マスターデータを格納するリスト
	[SerializeField]
	protected List<ModelbuildTestData> data_list;

	/// <summary>
	/// コンストラクタです
	/// </summary>
	public ModelbuildTestTable()
	{
		// The list is created here so that AddData and GetAllData work on a fresh table before any
		// serialized rows are assigned; a null list would make the first AddData throw.
		data_list = new List<ModelbuildTestData>();
	}
	/// <summary>
	/// マスターテーブル名を返します
	/// </summary>
	/// <returns>マスターテーブル名</returns>
	public virtual string GetMasterTableName()
	{
		// This name must match the master table these rows are read from. Each row carries sixty
		// serialized fields numbered 0 to 59, and those numbers must keep following the column
		// order of the source, so a new column added in the middle would shift every later index,
		// for example the AI path at 58 and the targeting path at 59.
		return "modelbuild_test_m";
	}

	/// <summary>
	/// ModelbuildTestTable上の全マスターデータを返します
	/// </summary>
	public List<ModelbuildTestData> GetAllData
	{
		get
		{
			// The live list is returned rather than a copy, so adding, removing or reordering
			// through it changes the table for every other reader of this data.
			return data_list;
		}
	}

	/// <summary>
	/// マスターデータを追加します
	/// </summary>
	/// <param name="item">追加したい情報</param>
	public void AddData(ModelbuildTestData item)
	{
		// Rows are appended without a null check and without looking for a repeated face_id_, so
		// two rows with the same face id are both kept in insertion order.
		data_list.Add(item);
	}
	
}
}
