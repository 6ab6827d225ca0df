/*
 * Holds the rows of one master table in memory: each PassiveData row carries an id, name,
 * description, an effect count, stat modifiers, resistances, audit times and users, and a deletion
 * flag. The constructor creates an empty list, AddData appends rows to it one at a time, and
 * GetAllData hands out that same list. GetMasterTableName supplies the fixed identifier
 * "passive_m" for the table. Row values are read through getter-only properties, while the backing
 * fields stay public.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// The class offers no lookup by id and no filtering, so a caller that needs one row scans
	/// GetAllData itself.
	/// </summary>
	public class PassiveTable : CpMasterTable
	{
		#region CpTableDataDefine
		/// <summary>
		/// Every field carries a CpSerializeField index and a string key. The indices run 0 to 33
		/// without gaps in declaration order, and each key is the same number written as text, so a
		/// field added in the same pattern would take 34 and "34". Fields start at 0, false or
		/// string.Empty, so a freshly constructed row holds no null strings.
		/// </summary>
		[System.Serializable]
		[CpLuaClass("PassiveData")]
		public class PassiveData
		{
			//固有ID編集不可
			[CpSerializeField(0, "0")]  public int					passive_id_ = default(int);
			//名称
			[CpSerializeField(1, "1")]  public string				name_ = string.Empty;
			//説明
			[CpSerializeField(2, "2")]  public string				description_ = string.Empty;
			//付与効果回数
			[CpSerializeField(3, "3")]  public int					count_ = default(int);
			//HP
			[CpSerializeField(4, "4")]  public int					hp_ = default(int);
			//力
			[CpSerializeField(5, "5")]  public int					str_ = default(int);
			//知力
			[CpSerializeField(6, "6")]  public int					int_ = default(int);
			//生命力
			[CpSerializeField(7, "7")]  public int					vit_ = default(int);
			//精神力
			[CpSerializeField(8, "8")]  public int					mnd_ = default(int);
			//素早さ
			[CpSerializeField(9, "9")]  public int					agi_ = default(int);
			//命中力
			[CpSerializeField(10, "10")]  public int					hit_ = default(int);
			//回避力
			[CpSerializeField(11, "11")]  public int					dodge_ = default(int);
			//会心
			[CpSerializeField(12, "12")]  public int					cri_ = default(int);
			//火耐性
			[CpSerializeField(13, "13")]  public int					resist_fire_ = default(int);
			//氷耐性
			[CpSerializeField(14, "14")]  public int					resist_ice_ = default(int);
			//風耐性
			[CpSerializeField(15, "15")]  public int					resist_wind_ = default(int);
			//雷耐性
			[CpSerializeField(16, "16")]  public int					resist_thunder_ = default(int);
			//光耐性
			[CpSerializeField(17, "17")]  public int					resist_light_ = default(int);
			//闇耐性
			[CpSerializeField(18, "18")]  public int					resist_dark_ = default(int);
			//毒耐性
			[CpSerializeField(19, "19")]  public int					resist_poison_ = default(int);
			//暗闇耐性
			[CpSerializeField(20, "20")]  public int					resist_blind_ = default(int);
			//スロウ耐性
			[CpSerializeField(21, "21")]  public int					resist_slow_ = default(int);
			//麻痺耐性
			[CpSerializeField(22, "22")]  public int					resist_paralysis_ = default(int);
			//沈黙耐性
			[CpSerializeField(23, "23")]  public int					resist_silence_ = default(int);
			//ミュート耐性
			[CpSerializeField(24, "24")]  public int					resist_mute_ = default(int);
			//混乱耐性
			[CpSerializeField(25, "25")]  public int					resist_confusion_ = default(int);
			//睡眠耐性
			[CpSerializeField(26, "26")]  public int					resist_sleep_ = default(int);
			//石化耐性
			[CpSerializeField(27, "27")]  public int					resist_petrification_ = default(int);
			//スタン耐性
			[CpSerializeField(28, "28")]  public int					resist_stun_ = default(int);
			//登録日時
			[CpSerializeField(29, "29")]  public long					create_time_ = default(long);
			//登録者
			[CpSerializeField(30, "30")]  public string					create_user_id_ = string.Empty;
			//更新日時
			[CpSerializeField(31, "31")]  public long					update_time_ = default(long);
			//更新者
			[CpSerializeField(32, "32")]  public string					update_user_id_ = string.Empty;
			//削除フラグ
			[CpSerializeField(33, "33")]  public bool					delete_flg_ = default(bool);

			//固有ID編集不可
			public int PassiveId
			{
				// These properties only read, so code holding a row can't change it through them,
				// though the public fields themselves can still be assigned.
				get { return passive_id_; }
			}
			//名称
			public string Name
			{
				get { return name_; }
			}
			//説明
			public string Description
			{
				get { return description_; }
			}
			//付与効果回数
			public int Count
			{
				get { return count_; }
			}
			//HP
			public int Hp
			{
				get { return hp_; }
			}
			//力
			public int Str
			{
				get { return str_; }
			}
			//知力
			public int Int
			{
				get { return int_; }
			}
			//生命力
			public int Vit
			{
				get { return vit_; }
			}
			//精神力
			public int Mnd
			{
				get { return mnd_; }
			}
			//素早さ
			public int Agi
			{
				get { return agi_; }
			}
			//命中力
			public int Hit
			{
				get { return hit_; }
			}
			//回避力
			public int Dodge
			{
				get { return dodge_; }
			}
			//会心
			public int Cri
			{
				get { return cri_; }
			}
			//火耐性
			public int ResistFire
			{
				get { return resist_fire_; }
			}
			//氷耐性
			public int ResistIce
			{
				get { return resist_ice_; }
			}
			//風耐性
			public int ResistWind
			{
				get { return resist_wind_; }
			}
			//雷耐性
			public int ResistThunder
			{
				get { return resist_thunder_; }
			}
			//光耐性
			public int ResistLight
			{
				get { return resist_light_; }
			}
			//闇耐性
			public int ResistDark
			{
				get { return resist_dark_; }
			}
			//毒耐性
			public int ResistPoison
			{
				get { return resist_poison_; }
			}
			//暗闇耐性
			public int ResistBlind
			{
				get { return resist_blind_; }
			}
			//スロウ耐性
			public int ResistSlow
			{
				get { return resist_slow_; }
			}
			//麻痺耐性
			public int ResistParalysis
			{
				get { return resist_paralysis_; }
			}
			//沈黙耐性
			public int ResistSilence
			{
				get { return resist_silence_; }
			}
			//ミュート耐性
			public int ResistMute
			{
				get { return resist_mute_; }
			}
			//混乱耐性
			public int ResistConfusion
			{
				get { return resist_confusion_; }
			}
			//睡眠耐性
			public int ResistSleep
			{
				get { return resist_sleep_; }
			}
			//石化耐性
			public int ResistPetrification
			{
				get { return resist_petrification_; }
			}
			//スタン耐性
			public int ResistStun
			{
				get { return resist_stun_; }
			}
			//登録日時
			public long CreateTime
			{
				get { return create_time_; }
			}
			//登録者
			public string CreateUserId
			{
				get { return create_user_id_; }
			}
			//更新日時
			public long UpdateTime
			{
				get { return update_time_; }
			}
			//更新者
			public string UpdateUserId
			{
				get { return update_user_id_; }
			}
			//削除フラグ
			public bool DeleteFlg
			{
				// DeleteFlg is a bool here. Rows with it set stay in data_list, because nothing in
				// this table filters them out.
				get { return delete_flg_; }
			}
		}

		#endregion

		#region Member variable
		/// <summary>
		/// Protected, so subclasses can reach it directly. Within this class only AddData adds
		/// rows, though callers can also change the list through what GetAllData returns.
		/// </summary>
		[SerializeField]
		protected List<PassiveData>		data_list;
		#endregion

		//初期化する
		public PassiveTable()
		{
			// Creating the list here means GetAllData returns an empty list, not null, before any
			// row is added.
			data_list = new List<PassiveData>();
		}

		//MasterTableTableの識別名を返す
		public virtual string GetMasterTableName()
		{
			// Returns a fixed literal, the same for every instance.
			return "passive_m";
		}

		public List<PassiveData> GetAllData
		{
			// Returns the live list itself, not a copy, so adding, removing or clearing through it
			// changes the table's contents directly.
			get { return data_list; }	
		}
	
		// Table要素を一つ追加する
		public void AddData(PassiveData item)
		{
			// Appends at the end without checks. A null item or a second row with an existing
			// passive_id_ is accepted, and rows keep the order they were added in.
			data_list.Add(item);
		}
	}
}
