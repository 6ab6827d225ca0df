/*
 * Fills and runs a popup that details one enemy pickup entry. SetUp takes the pickup row, its
 * reward list and a start and end time in Unix seconds, then writes the texts, the attribute icon
 * and the period. It then either requests a 3D enemy model from a CpModelManager or loads a
 * thumbnail sprite. Reward slots, icons and long-press handlers are created on demand and kept
 * across SetUp calls, so entry i of icon_areas, icons_ and long_taps_ belong together. The model
 * arrives later through OnModelLoadSuccess, and the scroll height is recomputed after the open
 * animation and when the banner sprite loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 降臨詳細画面
	/// </summary>
	public class CpDescentDetail : CpApplicationPopupUIBase, ICpModelManagerListener
	{
		/// <summary>
		/// 報酬のスクロールエリアの内側(アイコン生成位置)
		/// </summary>
		[Tooltip("TIPS_STRING")]
		[SerializeField]
		CpItemIcon item_icon_base_;

		/// <summary>
		/// 降臨敵モデルロケーター
		/// </summary>
		[Tooltip("TIPS_STRING")]
		[SerializeField]
		RectTransform model_locator_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		Text ed_01_title_txt_02_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		Image ed_01_1_icon_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		Text ed_01_1_txt1_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		Text ed_01_1_txt2_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		Text ed_02_txt_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		Image bnr_image_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		Text image_description_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		List<GameObject> icon_areas;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		Text ed_win_title_txt_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		ScrollRect content_scroll_var;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		GameObject content_footer_area;

		[Tooltip("TIPS_STRING")]
		[SerializeField]
		private Image ed_01_monster_var;

		/// <summary>
		/// クローズボタン
		/// </summary>
		[Tooltip("TIPS_STRING")]
		[SerializeField]
		private Button close_btn_var;

		/// <summary>
		/// クエストボタン
		/// </summary>
		[Tooltip("TIPS_STRING")]
		[SerializeField]
		private Button quest_btn_var;

		/// <summary>
		/// Eventウィンドウのアイテムのリソース(静的)
		/// </summary>
		[SerializeField]
		GameObject ed_02_thumb_base_var;

		/// <summary>
		/// クエストボタンタップイベント
		/// </summary>
		public event Action OnClickQuestEvent;

		/// <summary>
		/// クローズボタンタップイベント
		/// </summary>
		public event Action OnClickCloseEvent;

		/// <summary>
		/// ロングタップイベント
		/// </summary>
		public event Action<AssetDataObj> OnItemLongTapEvent;

		/// <summary>
		/// リストデータ
		/// </summary>
		EnemyPickupTable.EnemyPickupData data_;

		/// <summary>
		/// ピックアップ敵データ
		/// </summary>
		EnemyCharacterTable.EnemyCharacterData pickuo_enemy_data_;

		/// <summary>
		/// モバイルUnlitシェーダー
		/// </summary>
		private Shader mobile_unlit_shader_;

		/// <summary>
		/// モバイルUnlitシェーダー名(Lightmap対応)
		/// </summary>
		private readonly string mobile_unlit_shader_name_ = "Mobile/Unlit (Supports Lightmap)";

		/// <summary>
		/// 3Dキャラクター
		/// </summary>
		private CpEnemyCharacter character_;

		/// <summary>
		/// 敵属性
		/// </summary>
		EnumDefine.Element enemy_attr_ = EnumDefine.Element.NON;

		/// <summary>
		/// Model loader found in the scene the first time a type-1 display is set up, then reused;
		/// OnModelLoadSuccess creates the model through it.
		/// </summary>
		CpModelManager manager_;

		/// <summary>
		/// アイテムアイコンコンポーネントのリスト
		/// </summary>
		private List<CpItemIcon> icons_;

		/// <summary>
		/// Long-press handlers added to the matching entries of icons_; each one carries the
		/// AssetDataObj of the reward shown on its icon.
		/// </summary>
		private List<CpApplicationUIBase.LongPressHandler> long_taps_;

		/// <summary>
		/// Reward list from the last SetUp; one icon is shown per entry.
		/// </summary>
		List<CpHomeSceneFsm.EnemyPickupRewardInfo> rewards_;

		/// <summary>
		/// Distance of the footer area below the top of the content, captured once from its
		/// anchored y; 0 means it has not been captured yet.
		/// </summary>
		private float content_footer_y_pos_;

		/// <summary>
		/// Set when SetUp had to add icon slots, telling ReCalcScrollHight to also resize the
		/// footer area to its new preferred height.
		/// </summary>
		private bool resize_flg;

		/// <summary>
		/// Sprite names for the attribute icon, chosen in SetUp from enemy_attr_; none_icon_name is
		/// used for NON and for any element without its own name.
		/// </summary>
		readonly string none_icon_name = "attribute1";
		readonly string fire_icon_name = "attribute2";
		readonly string ice_icon_name = "attribute3";
		readonly string wind_icon_name = "attribute4";
		readonly string thunder_icon_name = "attribute5";
		readonly string light_icon_name = "attribute6";
		readonly string dark_icon_name = "attribute7";

		/// <summary>
		///  セットアップ
		/// </summary>
		/// <param name="data"></param>
		/// <param name="rewards"></param>
		public void SetUp(EnemyPickupTable.EnemyPickupData data, List<CpHomeSceneFsm.EnemyPickupRewardInfo> rewards, long begin_datetime, long end_datetime)
		{
			// Reset on each call so the footer is resized only when this call added slots.
			resize_flg = false;

			if (content_footer_y_pos_ == 0f) 
			{
				// Negated because anchored y runs negative below the top; an anchored y of -400
				// stores 400.
				content_footer_y_pos_ = -content_footer_area.GetComponent<RectTransform>().anchoredPosition.y;
			}

			rewards_ = rewards;

			data_ = data;

			ed_win_title_txt_var.text = data_.Title;

			// アイコン
			if (icons_ == null) 
			{
				icons_ = new List<CpItemIcon>();
			}
			if (long_taps_ == null) 
			{
				long_taps_ = new List<CpApplicationUIBase.LongPressHandler>();
			}
			// Grows the three parallel lists up to the reward count and reuses existing entries.
			// With 3 slots and 5 rewards, icon_area_4 and icon_area_5 are cloned and the first
			// three are left alone. icon_areas must already hold at least one slot, because the
			// clones go under that slot's parent.
			for (int i = 0; i < rewards.Count; ++i) 
			{
				if (i + 1 > icon_areas.Count) 
				{
					GameObject new_go = Instantiate(ed_02_thumb_base_var);
					new_go.transform.SetParent (icon_areas [0].transform.parent, false);
					new_go.SetActive (true);
					icon_areas.Add (new_go);
					new_go.name = "icon_area_" + (i+1);
					resize_flg = true;
				}

				if (i + 1 > icons_.Count) 
				{
					CpItemIcon icon = Instantiate (item_icon_base_);
					// A new icon sits in slot i and starts at the slot's size; further down its
					// size is reset to 90 by 90.
					icon.RectTransform.SetParent (icon_areas[i].transform, false);
					icon.RectTransform.anchoredPosition = Vector2.zero;
					icon.RectTransform.sizeDelta = icon_areas[i].GetComponent<RectTransform>().sizeDelta;
					icons_.Add (icon);
				}

				if (i + 1 > long_taps_.Count) 
				{
					CpItemIcon icon = icons_[i];

					// The handler is wired to OnLongTapEvent and later carries the reward data
					// that SetIcon assigns.
					LongPressHandler lp_handler = icon.gameObject.AddComponent<LongPressHandler> ();
					lp_handler.SetUp (OnLongTapEvent, 0.5f);
					long_taps_.Add (lp_handler);
				}
			}

			// 敵情報
			bool is_enemy_found = CpEnemyDataAccessor.GetEnemy(data.EnemyCharacterId, out pickuo_enemy_data_);
			// Name, kind and attribute are updated only when the id is positive and the enemy row
			// exists; otherwise these texts and enemy_attr_ keep their earlier values.
			if(data.EnemyCharacterId > 0 && is_enemy_found)
			{
				ed_01_1_txt1_var.text = pickuo_enemy_data_.Name;
				// 属性
				EnemyKindTable.EnemyKindData kind_data = CpEnemyDataAccessor.GetEnemyKindData (pickuo_enemy_data_.EnemyKind);
				ed_01_1_txt2_var.text = kind_data.EnemyKindName;
				SetAttribute(pickuo_enemy_data_);
			}

			//モンスター属性アイコン設定
			{
				// enemy_attr_ holds one element, so at most one branch matches; SHINE maps to
				// light_icon_name.
				string icon_name = none_icon_name;
				if (this.enemy_attr_ == EnumDefine.Element.FIRE) 
				{
					icon_name = fire_icon_name;
				}
				if (this.enemy_attr_ == EnumDefine.Element.ICE) 
				{
					icon_name = ice_icon_name;
				}
				if (this.enemy_attr_ == EnumDefine.Element.WIND) 
				{
					icon_name = wind_icon_name;
				}
				if (this.enemy_attr_ == EnumDefine.Element.THUNDER) 
				{
					icon_name = thunder_icon_name;
				}
				if (this.enemy_attr_ == EnumDefine.Element.SHINE) 
				{
					icon_name = light_icon_name;
				}
				if (this.enemy_attr_ == EnumDefine.Element.DARK) 
				{
					icon_name = dark_icon_name;
				}
				ed_01_1_icon_var.sprite = this.GetSpriteManager().GetSprite(icon_name);
			}

			ed_02_txt_var.text = data.Description;

			// 報酬画像
			if (!string.IsNullOrEmpty (data.RewardImgPath)) 
			{
				bnr_image_var.gameObject.SetActive (true);
				// The sprite loads asynchronously, so the scroll height is recomputed once the
				// sprite and its native size are applied.
				LoadSprite (data.RewardImgPath, (Sprite[] sps) => 
					{
						if(sps != null && sps.Length > 0)
						{
							bnr_image_var.sprite = sps[0];
							bnr_image_var.SetNativeSize();
							ReCalcScrollHight();
						}
					}
				);
			} 
			else 
			{
				bnr_image_var.gameObject.SetActive (false);
			}

			// 報酬画像下説明
			if (!string.IsNullOrEmpty (data.RewardImgDescription)) 
			{
				image_description_var.gameObject.SetActive (true);
				image_description_var.text = data.RewardImgDescription;
			} else 
			{
				image_description_var.gameObject.SetActive(false);
			}

			// 降臨期間
			{
				// ロケールよる表示変更を行いません。
				DateTime epochTime = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

				// Both times are Unix seconds shown in the device's local time zone, as month/day
				// hours:minutes with a fixed format.
				DateTime begin_time = epochTime.AddSeconds (begin_datetime).ToLocalTime ();

				DateTime end_time = epochTime.AddSeconds (end_datetime).ToLocalTime ();

				ed_01_title_txt_02_var.text = begin_time.ToString("M/d HH:mm") + "〜" + end_time.ToString("M/d HH:mm");
			}

			// リスナー登録
			quest_btn_var.onClick.RemoveAllListeners();
			// Listeners are cleared first so repeated SetUp calls don't stack handlers on the
			// buttons.
			close_btn_var.onClick.RemoveAllListeners();
			quest_btn_var.onClick.AddListener(OnClickQuest);
			close_btn_var.onClick.AddListener(OnClickClose);

			// キャラクタ初期化
			if (this.character_ != null) 
			{
				// A model from an earlier SetUp is destroyed before a new one is requested,
				// leaving at most one model under the locator.
				Destroy (this.character_.gameObject);
				this.character_ = null;
			}

			// DisplayType 1 shows a 3D model under model_locator_var and 2 shows a thumbnail
			// sprite in ed_01_monster_var; any other value leaves both as they were.
			if (data_.DisplayType == 1)
			{
				ed_01_monster_var.gameObject.SetActive(false);
				model_locator_var.gameObject.SetActive(true);

				if (this.manager_ == null)
				{
					this.manager_ = GameObject.FindObjectOfType<CpModelManager>();
				}

				ModelEnemyTable.ModelEnemyData model_enemy_data = null;
				// An enemy id that is zero or has no row leaves an empty enemy row above, whose
				// model is not found either; then no model is loaded.
				if (CpEnemyDataAccessor.GetModelInfoByIndex (pickuo_enemy_data_.EnemyModel, out model_enemy_data))
				{
					string bundle_path = model_enemy_data.AssetBundleName + "/" + model_enemy_data.PrefabName;

					// The result comes back through OnModelLoadSuccess or OnModelLoadFailed, since
					// this object is passed as the listener.
					this.manager_.Load(bundle_path, this, null);
				}
			}
			else if(data_.DisplayType == 2)
			{
				ed_01_monster_var.gameObject.SetActive(true);
				model_locator_var.gameObject.SetActive(false);

				LoadSprite(data_.ThumbnailImgPath, (Sprite[] sps) => 
					{
						if(sps != null && sps.Length > 0)
						{
							ed_01_monster_var.sprite = sps[0];
							ed_01_monster_var.SetNativeSize();
						}
					}
				);
			}


			// 報酬アイテムデータ
			foreach (var go in icon_areas) 
			{
				// All slots and icons are hidden first, so slots left over from a longer earlier
				// reward list stay hidden.
				go.SetActive (false);
			}

			foreach (var icon in icons_) 
			{
				icon.gameObject.SetActive (false);
				icon.GetComponent<RectTransform> ().sizeDelta = new Vector2 (90f, 90f);
			}

			int counter = 0;
			foreach (var rwd in rewards_) 
			{
				// Showing the icon's parent shows slot counter; the indexes match because the
				// lists were grown to rewards.Count above.
				var icon = icons_ [counter];
				icon.gameObject.transform.parent.gameObject.SetActive (true);
				var long_tap = long_taps_ [counter];

				SetIcon (icon, rwd.asset_category_id, rwd.asset_id, rwd.element, rwd.num, long_tap);

				counter++;
			}
		}

		/// <summary>
		/// アイコンの設定
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="asset_category_id"></param>
		/// <param name="asset_id"></param>
		/// <param name="asset_count"></param>
		/// <param name="long_tap"></param>
		private void SetIcon(CpItemIcon icon, int asset_category_id, int asset_id, EnumDefine.Element elemtnt, long asset_cout, LongPressHandler long_tap)
		{
			// GEM and GIL use image id 0 and MATERIA uses asset_id. EQUIP takes its element and
			// thumbnail path from CpEquipmentStatusInfo. Any other category leaves the image as it
			// was, but still stores the data and shows the icon.
			EnumDefine.ASSET_CATEGORY cate = (EnumDefine.ASSET_CATEGORY)asset_category_id;
			switch (cate) 
			{
			case EnumDefine.ASSET_CATEGORY.GEM:
				icon.SetElement (EnumDefine.Element.NON);
				icon.SetItemImage (cate, 0, null);
				break;
			case EnumDefine.ASSET_CATEGORY.GIL:
				icon.SetElement (EnumDefine.Element.NON);
				icon.SetItemImage (cate, 0, null);
				break;
			case EnumDefine.ASSET_CATEGORY.MATERIA:
				icon.SetElement (EnumDefine.Element.NON);
				icon.SetItemImage (cate, asset_id, null);
				break;
			case EnumDefine.ASSET_CATEGORY.EQUIP:
				CpEquipmentStatusInfo status = new CpEquipmentStatusInfo(asset_id, elemtnt);
				icon.SetElement (status.Element);
				icon.SetItemImage (cate, status.ThumbnailPath, null);
				break;
			}
				
			// The category, id and count stored here are what OnItemLongTapEvent later receives.
			AssetDataObj data = new AssetDataObj();
			data.AssetCategoryId = asset_category_id;
			data.AssetId = asset_id;
			data.AssetCount = asset_cout;
			// ロングタップ用にデータを覚えさせる
			long_tap.SetData(data);
			icon.gameObject.SetActive(true);
		}


		/// <summary>
		/// クエストボタンタップ
		/// </summary>
		private void OnClickQuest()
		{
			if ( OnClickQuestEvent != null ) 
			{
				OnClickQuestEvent ();
			}
		}

		/// <summary>
		/// クローズボタンタップ
		/// </summary>
		private void OnClickClose()
		{
			if ( OnClickCloseEvent != null ) 
			{
				OnClickCloseEvent ();
			}
		}


		private void OnLongTapEvent(GameObject target)
		{
			// The handler is looked up on the pressed object, and its Data is cast back to the
			// AssetDataObj stored by SetIcon.
			var lp = target.GetComponent<LongPressHandler> ();
			AssetDataObj data = (AssetDataObj)lp.Data;

			if ( OnItemLongTapEvent != null ) 
			{
				OnItemLongTapEvent (data);
			}
		}


		/// <summary>
		/// 3Dモデル読み込みハンドル
		/// </summary>
		/// <param name="model_name"></param>
		/// <param name="user_data"></param>
		public void OnModelLoadSuccess (string model_name, object user_data)
		{
			if (this.model_locator_var != null) 
			{
				// The model is kept in character_ so that the next SetUp can destroy it.
				character_ = manager_.Create(model_name).gameObject.AddComponent<CpEnemyCharacter>();

				if (mobile_unlit_shader_ == null) 
				{
					mobile_unlit_shader_ = Shader.Find (mobile_unlit_shader_name_);
				}

				// 敵モデルのシェーダーを書き換え

				character_.gameObject.SetActive(false);

				// The model stays inactive while its shaders and transform are set, then is
				// activated at the end. Inactive children are included, so every skinned mesh gets
				// the unlit shader. Assigning through sharedMaterials changes the material objects
				// themselves.
				SkinnedMeshRenderer[] renderers = character_.GetComponentsInChildren<SkinnedMeshRenderer> (true);

				if (renderers.Length > 0) 
				{
					foreach (var renderer in renderers ) 
					{
						// 敵モデルはガチャモデルと違ってシェーダーでのRIMなし
						foreach (var mat in renderer.sharedMaterials) 
						{
							mat.shader = mobile_unlit_shader_;
						}
					}
				}

				character_.transform.SetParent(model_locator_var, false);

				// This rotation is replaced two lines down by the row's X/Y/Z rotation. The row
				// also supplies the position and a scale factor: a prefab scale of 1 with
				// PickupEnemyModelScale 1.5 gives 1.5.
				character_.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
				Vector3 model_scale = character_.transform.localScale;

				model_scale *= data_.PickupEnemyModelScale;
				character_.transform.localRotation = Quaternion.Euler(new Vector3(data_.PickupEnemyModelRotateX, data_.PickupEnemyModelRotateY, data_.PickupEnemyModelRotateZ));
				character_.transform.localScale = model_scale;
				character_.transform.localPosition = new Vector3(data_.PickupEnemyModelPosX, data_.PickupEnemyModelPosY, data_.PickupEnemyModelPosZ);

				character_.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Only interactable changes, so a disabled quest button stays visible.
		/// </summary>
		public void EnableQuestBtn(bool active)
		{
			quest_btn_var.interactable = active;
		}

		/// <summary>
		/// 3Dモデル読み込み失敗ハンドル
		/// </summary>
		/// <param name="uri"></param>
		/// <param name="user_data"></param>
		public void OnModelLoadFailed (Core.CpResourceURI uri, object user_data)
		{
		}


		/// <summary>
		/// 属性反映
		/// </summary>
		/// <param name="enemy"></param>
		public void SetAttribute(EnemyCharacterTable.EnemyCharacterData enemy)
		{
			// Picks the largest value in the order Fire, Ice, Wind, Thunder, Dark, Light. Each
			// later element must be strictly greater, so ties go to the earlier one. Fire is
			// chosen only above 0, but max_value starts at its value. With Fire 0, Ice 3, Wind 3,
			// Dark 5 and Light 5 the result is ICE, then DARK. All zero gives NON.
			this.enemy_attr_ = EnumDefine.Element.NON;
			int max_value = enemy.Fire;
			// if降臨する敵キャラの属性が火 
			if (max_value > 0) 
			{
				this.enemy_attr_ = EnumDefine.Element.FIRE;
			}
			// 火属性よりも氷属性が大きい時
			if(max_value < enemy.Ice)
			{
				max_value = enemy.Ice;
				this.enemy_attr_ = EnumDefine.Element.ICE;
			}
			// 氷属性よりも風属性が大きい時
			if(max_value < enemy.Wind)
			{
				max_value = enemy.Wind;
				this.enemy_attr_ = EnumDefine.Element.WIND;
			}
			// 風属性よりも雷属性が大きい時
			if(max_value < enemy.Thunder)
			{
				max_value = enemy.Thunder;
				this.enemy_attr_ = EnumDefine.Element.THUNDER;
			}
			// 雷属性よりも闇属性が大きい時
			if(max_value < enemy.Dark)
			{
				max_value = enemy.Dark;
				this.enemy_attr_ = EnumDefine.Element.DARK;
			}
			// 闇属性よりも光属性が大きい時
			if(max_value < enemy.Light)
			{
				max_value = enemy.Light;
				this.enemy_attr_ = EnumDefine.Element.SHINE;
			}
		}

		/// <summary>
		/// Pickup row passed to the last SetUp.
		/// </summary>
		public EnemyPickupTable.EnemyPickupData EnemyPickupData
		{
			get
			{
				return(this.data_);
			}
		}

		protected override void OnDestroy ()
		{
			// Null checks cover buttons that are unassigned or already destroyed.
			if(this.quest_btn_var != null)
			{
				this.quest_btn_var.onClick.RemoveAllListeners();
			}
			if(this.close_btn_var != null)
			{
				this.close_btn_var.onClick.RemoveAllListeners();
			}
			base.OnDestroy ();
		}

		public override void Open ()
		{
			// Content returns to the top and scrolling is off during the open animation;
			// ReCalcScrollHight turns it back on afterwards if needed.
			content_scroll_var.content.anchoredPosition = Vector2.zero;
			content_scroll_var.enabled = false;

			base.Open ();
		}

		public override void CompleteOpenAnimation ()
		{
			base.CompleteOpenAnimation ();
			// Runs once the base animation has completed.
			this.ReCalcScrollHight ();
		}

		private void ReCalcScrollHight()
		{
			// Content height is the footer offset plus its preferred layout height plus 10; an
			// offset of 400 and a height of 600 give 1010.
			float new_height = this.content_footer_y_pos_ 
				+ this.content_footer_area.GetComponent<VerticalLayoutGroup>().preferredHeight 
				+ 10f;
			Vector2 new_size = this.content_scroll_var.content.sizeDelta;
			new_size.y = new_height;
			this.content_scroll_var.content.sizeDelta = new_size;
			// Scrolling is enabled only when the content is taller than the scroll view itself.
			if(this.content_scroll_var.GetComponent<RectTransform>().sizeDelta.y < this.content_scroll_var.content.sizeDelta.y)
			{
				this.content_scroll_var.enabled = true;
			}
			else
			{
				this.content_scroll_var.enabled = false;
			}
			// 1 scrolls to the top.
			this.content_scroll_var.verticalNormalizedPosition = 1;

			// After new slots were added, the footer's own height is set to its preferred height
			// plus 10.
			if (resize_flg) 
			{
				Vector2 new_area_size = content_footer_area.GetComponent<RectTransform> ().sizeDelta;
				new_area_size.y = content_footer_area.GetComponent<VerticalLayoutGroup> ().preferredHeight + 10f;
				content_footer_area.GetComponent<RectTransform> ().sizeDelta = new_area_size;
			}
		}

		public override void Close ()
		{
			// Scrolling is switched off before closing, as in Open.
			this.content_scroll_var.enabled = false;
			base.Close ();
		}

		/// <summary>
		/// ロングタップ用アセットデータ
		/// </summary>
		public struct AssetDataObj
		{
			/// <summary>
			/// AssetCategoryId holds an EnumDefine.ASSET_CATEGORY value as int.
			/// </summary>
			public int AssetCategoryId;
			public int AssetId;
			public long AssetCount;
			public EnumDefine.Element Element;
		}
	}
}
