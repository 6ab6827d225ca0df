/*
 * Runs the battle victory result screen: it shows gil and job points, opens one treasure box per
 * dropped item in turn, and then enables a button that hands control back. Start pools one result
 * item per locator and hides the screen. Open sets animator parameters from the result data and
 * starts SetUp, which sorts the drops into totals and boxes and then calls OnComplete. Each box's
 * completion calls OnComplete again, and Animate opens the next box; when a row of locators is
 * full, Animate first lifts the rows through UpperTween and TweenListener. Once setup has
 * finished, a button press runs the callback given to Open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	public class CpBattleUIWinResult : CpBattleUIBase {
		private CpBattleLuaSystem system_;
        [SerializeField]
		private Button button_;
        [SerializeField]
		private Text gil_;
        [SerializeField]
		private Text job_;
        private Action on_click_button_;
        [SerializeField]
		private CpBattleUIWinResultItem treasure_open_prefab_;
        [SerializeField]
		private GameObject treasure_root_;
        [SerializeField]
		private List<Transform> treasure_locator_;
        [SerializeField]
		private List<Sprite> treasure_icon_;
        /// <summary>
        /// Number of drops that get a box. SetUp sets it to the drop count minus the gil and merit
        /// point entries, and Animate compares exec_count_ against it.
        /// </summary>
        [SerializeField]
		private int drop_count_;
		/// <summary>
		/// Set at the end of SetUp; until then button presses are ignored.
		/// </summary>
		private bool start_;
        [SerializeField]
		private GameObject merit_point_seal_;
		/// <summary>
		/// Index of the next box to open, which is also the number of boxes opened so far.
		/// </summary>
		private int exec_count_;
		/// <summary>
		/// Pool of result items reused across openings. Item i is parented to locator i modulo the
		/// locator count.
		/// </summary>
		private List<CpBattleUIWinResultItem> treasure_box_list_ = new List<CpBattleUIWinResultItem>();
		private TweenListener tween_listener_ = new TweenListener();
		private ICpEase move_ease_ = new CpEaseLinear();
        /// <summary>
        /// Delay in seconds before the rows are lifted once a row is full.
        /// </summary>
        [SerializeField]
		private float move_up_interval_time_ = 2.0f;
		private void OnDisable() {
		}
		/// <summary>
		/// Creates one item per locator up front. AddDropData adds more items when the pool runs
		/// out.
		/// </summary>
		private void Start() {
			this.system_ = GameObject.FindObjectOfType<CpBattleLuaSystem>();
			this.gameObject.SetActive(false);
			button_.onClick.AddListener(OnButtonPush);
			button_.gameObject.SetActive(false);
			this.tween_listener_.Parent = this;
			for (int i = 0; i < this.treasure_locator_.Count; ++i) {
				GenerateResultItem();
			}
		}
		private CpBattleUIWinResultItem GenerateResultItem() {
			// With 5 locators, the sixth item (index 5) goes to locator 0. With no locators, cnt
			// is 1, index is 0, and items go under this object.
			int cnt = Math.Max(this.treasure_locator_.Count,1);
			int index = this.treasure_box_list_.Count%cnt;
			Transform parent = (this.treasure_locator_.Count > index)?this.treasure_locator_[index]:this.transform;
			CpBattleUIWinResultItem item = GameObject.Instantiate(this.treasure_open_prefab_);
			item.transform.SetParent(parent);
			item.transform.localPosition = Vector3.zero;
			item.transform.localRotation = Quaternion.identity;
			item.transform.localScale = Vector3.one;
			item.gameObject.SetActive(false);
			this.treasure_box_list_.Add(item);
			return item;
		}
		public void OnButtonPush() {
			if(this.start_ == false) {
				return;
			}
			if(this.on_click_button_ != null) {
				this.on_click_button_();
			}
		}
		/// <summary>
		/// Unsubscribes the completion handlers, hides every item and puts each locator back at
		/// zero, so a lifted row starts again from its base position.
		/// </summary>
		public override void Reset() {
			for (int i = 0; i < this.treasure_box_list_.Count; ++i) {
				this.treasure_box_list_[i].OnComplete -= OnResetComp;
				this.treasure_box_list_[i].OnComplete -= OnComplete;
				this.treasure_box_list_[i].gameObject.SetActive(false);
			}
			CpBattleUIWinResultTreasureTween tween = null;
			for (int i = 0; i < this.treasure_locator_.Count; ++i) {
				tween = this.treasure_locator_[i].GetComponent<CpBattleUIWinResultTreasureTween>();
				if (tween == null) {
					continue;
				}
				tween.Reset();
			}
			this.start_ = false;
		}
		public override void Close() {
			StartCoroutine(this.CloseImpl());
		}
		/// <summary>
		/// Hides the screen 0.2 seconds after Close is called.
		/// </summary>
		private IEnumerator CloseImpl() {
			yield return new WaitForSeconds(0.2f);
			this.gameObject.SetActive(false);
			yield return new WaitForEndOfFrame();
		}
		public void Open(Action callback) {
			Animator anim = this.gameObject.GetComponent<Animator>();
			if(anim != null) {
				anim.SetBool("hnm",system_.ResultData.IsRaid);
				anim.SetBool("happy",system_.ResultData.IsHappyPower);
				anim.SetInteger("guild",system_.ResultData.ClanMemberCount);
				anim.SetInteger("party",system_.ResultData.GroupMemberCount);
			}
			this.gameObject.SetActive(true);
            this.button_.gameObject.SetActive(false);
			this.StartCoroutine(this.SetUp(callback));
		}
		private IEnumerator SetUp(Action callback) {
			// Waits a single frame when sprites are not ready. This is not a loop, so setup
			// continues after that frame either way.
			if(this.parent_.SpriteManager.IsReady() == false) {
				yield return new WaitForEndOfFrame();
			}
			on_click_button_ = callback;
			int gil = 0;
			int job = this.system_.ResultData.JobExp;
			bool isNew = false;
			if(merit_point_seal_ != null) {
				merit_point_seal_.SetActive(false);
			}
			List<CpPhotonServerRequest.ItemInfo> drop_list = this.system_.ResultData.DropList;
			// Gil entries add to the total and merit point entries replace the job value; neither
			// gets a box, so each one lowers drop_count_. For example, gil 100, gil 50 and one
			// equipment give a gil of 150 and a drop_count_ of 1.
			if(drop_list.Count > 0) {
				this.treasure_root_.SetActive(true);
				this.exec_count_ = 0;
				this.drop_count_ = drop_list.Count;
				for (int i = 0; i < drop_list.Count; ++i) {
					isNew = drop_list[i].IsNew;
					if(drop_list[i].AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.GIL) {
						gil += drop_list[i].Num;
						this.drop_count_ -= 1;
					} else if(drop_list[i].AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.MERIT_POINT) {
						job = drop_list[i].Num;
						this.drop_count_ -= 1;
						if(merit_point_seal_ != null) {
							merit_point_seal_.SetActive(true);
						}
					} else {
						this.AddDropData(drop_list[i],isNew,drop_list[i].Num);
					}
				}
			} else {
				// With no drops there is nothing to animate, so the button shows at once.
				this.treasure_root_.SetActive(false);
				this.button_.gameObject.SetActive(true);
			}
			this.gil_.text = gil.ToString();
			this.job_.text = job.ToString();
			// Opens the first box. If there are no boxes, Animate returns false and the button is
			// shown.
			this.OnComplete();
			this.start_ = true;
			yield return null;
		}
		private void AddDropData(CpPhotonServerRequest.ItemInfo info,bool isNew, int Num) {
			// Find returns the first hidden item in list order. Once all items are hidden, the
			// n-th box therefore lands in item n, which is the index Animate opens.
			CpBattleUIWinResultItem item = this.treasure_box_list_.Find(x => !x.gameObject.activeSelf);
			if(item == null) {
				item = this.GenerateResultItem();
			}
			item.Reset();

			// Rarity 1 selects the first chest icon. A rarity outside the icon list falls back to
			// index 0.
			int treasure_sp_i = info.Rarity-1;
			if(treasure_sp_i < 0 || treasure_sp_i >= this.treasure_icon_.Count) {
				treasure_sp_i = 0;
			}
			item.SetTreasureBoxSprite(this.treasure_icon_[treasure_sp_i]);

			var item_tpe = (EnumDefine.ASSET_CATEGORY)info.AssetCategoryId;
			item.SetItemSprite(item_tpe,info.AssetId);
			if(item_tpe == EnumDefine.ASSET_CATEGORY.EQUIP) {
				var elm = info.Element;
				item.SetAttributeSprite((EnumDefine.Element)elm);
			}

			// Looked up per category in the master tables. Categories not listed give 0.
			int rarity = this.GetRarityIndex(info);

			item.SetNum(item_tpe,Num);
			item.ShowNew(isNew);
			// Each box's completion drives the next step through OnComplete. The item clears its
			// subscribers after firing them.
			item.OnComplete += OnComplete;
			item.gameObject.SetActive(true);
			item.SetRarity(rarity);
		}
		private void OnComplete() {
			if(this.Animate(false) == false) {
				this.button_.gameObject.SetActive(true);
			}
		}
		/// <summary>
		/// Counts drop_count_ down and hides the screen once it reaches zero.
		/// </summary>
		private void OnResetComp() {
			this.drop_count_ -= 1;
			if(this.drop_count_ > 0) {
				return;
			}
			this.gameObject.SetActive(false);
		}
		/// <summary>
		/// Returns false once every box is open, which OnComplete turns into showing the button.
		/// </summary>
		private bool Animate(bool skip_upper_animation) {
			if(this.exec_count_ >= this.drop_count_) {
				return false;
			}
			// At each multiple of the locator count after zero, a row is full, so the rows are
			// lifted first. TweenListener then calls back with skip_upper_animation set to true,
			// so the same index opens instead of lifting again. With 4 locators, boxes 0 to 3
			// open; at exec_count_ 4 the rows rise after move_up_interval_time_ seconds, and box 4
			// opens when the tweens complete.
			if(this.exec_count_%this.treasure_locator_.Count == 0 && skip_upper_animation == false && this.exec_count_ != 0) {
				this.Invoke("UpperTween",this.move_up_interval_time_);
				return true;
			}
			CpBattleUIWinResultItem item = this.treasure_box_list_[this.exec_count_];
			if(item == null) {
				return false;
			}
			item.StartAnime("Open");
			++this.exec_count_;
			return true;
		}
		/// <summary>
		/// Registers the listener once per tween so its count matches the number of running tweens,
		/// then lifts each locator by 130 units over 0.5 seconds.
		/// </summary>
		private void UpperTween() {
			CpBattleUIWinResultTreasureTween tween = null;
			for (int i = 0; i < this.treasure_locator_.Count; ++i) {
				tween = this.treasure_locator_[i].GetComponent<CpBattleUIWinResultTreasureTween>();
				if (tween == null) {
					continue;
				}
                this.tween_listener_.SetTween(tween);
				tween.UpperTween(130f,0.5f,this.move_ease_);
			}
		}
		private int GetRarityIndex(CpPhotonServerRequest.ItemInfo info) {
			switch(info.AssetCategoryId) {
			case (int)EnumDefine.ASSET_CATEGORY.MATERIA:
				return MaterialTablePeer.GetByPk(info.AssetId).RarityId;
			case (int)EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE:
				return ItemExchangeMaterialTablePeer.GetByPk(info.AssetId).RarityId;
			case (int)EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY:
			case (int)EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY:
				return AbilityTablePeer.GetAbilityData(info.AssetId,(EnumDefine.ASSET_CATEGORY)info.AssetCategoryId).RarityId;
			case (int)EnumDefine.ASSET_CATEGORY.EQUIP:
				return EquipmentTablePeer.GetByPk(info.AssetId).RarityId;
			default:
				return 0;
			}
		}
		/// <summary>
		/// Caches the field info and the field scene state machine found in the scene. AddCount
		/// records one defeat of a monster id and lowers that id's remaining count in the victory
		/// conditions when it is present.
		/// </summary>
		private class HeaderInfo {
			private CpFieldInfoItem field_info_;
			private CpFieldSceneFsm field_scene_fsm_;
			public void AddCount(int monsterid) {
				var fi = GetFieldInfo();
				var fsm = GetFieldSceneFsm();
				if(fi == null || fsm == null) {
					return;
				}
				fi.DataCounter(monsterid,1);
				if(fsm.VictoryConditionsEnemyData.ContainsKey(monsterid) == true) {
					fsm.VictoryConditionsEnemyData[monsterid] -= 1;
				}
			}
			/// <summary>
			/// The scene is searched only while nothing is cached, so a failed lookup is tried
			/// again on the next call.
			/// </summary>
			private CpFieldInfoItem GetFieldInfo() {
				if(field_info_ != null) {
					return field_info_;
				}
				var battle_fsm = GameObject.FindObjectOfType<CpBattleSceneFsm>();
				if(battle_fsm != null) {
					field_info_ = battle_fsm.GetHeader().HeaderField.FieldInfoItem;
				}
				return field_info_;
			}
			private CpFieldSceneFsm GetFieldSceneFsm() {
				if(this.field_scene_fsm_ != null) {
					return this.field_scene_fsm_;
				}
				this.field_scene_fsm_ = GameObject.FindObjectOfType<CpFieldSceneFsm>();
				return this.field_scene_fsm_;
			}
		}
		/// <summary>
		/// Sets each tweened object's local y from the tween values. When the last registered tween
		/// completes, it resumes the box sequence.
		/// </summary>
		private class TweenListener : CpBattleUIWinResultTreasureTween.Listner {
            private CpBattleUIWinResult parent_;
			public CpBattleUIWinResult Parent {
				set { this.parent_ = value; }
			}
			private void SetPosition(float y,GameObject obj) {
				if(obj == null) { return; }
				var tr = obj.transform.localPosition;
				tr.y = y;
				obj.transform.localPosition = tr;
            }
			public override void OnTweenStart(CpGalsalorTween context) {
				var tween = context.Tween as CpGalsalorTweenValueTo;
				if(tween == null) { return; }
				this.SetPosition(tween.From,context.gameObject);
			}
			public override void OnTweenUpdate(float value,CpGalsalorTween context) {
				var tween = context.Tween as CpGalsalorTweenValueTo;
				if(tween == null) { return; }
				this.SetPosition(tween.Value,context.gameObject);
			}
			public override void OnTweenComplete(CpGalsalorTween context) {
				// Only the completion that brings the count of tweens registered by SetTween to
				// zero calls Animate; the count is then clamped back to zero.
				--this.listener_count_;
				if(this.listener_count_ <= 0) {
					this.parent_.Animate(true);
					this.listener_count_ = 0;
                }
				var tween = context.Tween as CpGalsalorTweenValueTo;
				if(tween == null) { return; }
				this.SetPosition(tween.To,context.gameObject);
			}
		}
	}
}
