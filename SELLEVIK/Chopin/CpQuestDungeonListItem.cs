/*
 * Drives one row of a quest dungeon list. SetUp fills the name, the type and clear-state icons and
 * the attribute sprite from a dungeon record, and stores the row's event list. Update then rotates
 * through those events every few seconds. Each event's remaining time is worked out from the
 * server clock in SetupTime, which SetUp (through ChangeEventText) and every Update frame both
 * call. SetUp must run before the first Update, because Update reads the event list that SetUp
 * stores.
 */
using System.Collections.Generic;
using System;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Unity5;

namespace SELLEVIK.Chopin
{
	public class CpQuestDungeonListItem : CpUIChangeSprite, ICpGalsalorTweenListener
	{
		[Tooltip("本文")]
		[SerializeField] private Text qs3002_list_txt_var;
		[Tooltip("属性")]
		[SerializeField] private Image qs3002_list_icon_attribute_var;
		[Tooltip("ADV?")]
		[SerializeField] private GameObject qs3002_list_icon_adv_var;
		[Tooltip("クリア")]
		[SerializeField] private GameObject qs3002_list_icon_clear_var;
		[Tooltip("ニュー")]
		[SerializeField] private GameObject qs3002_list_icon_new_var;
		[Tooltip("イベント")]
		[SerializeField] private GameObject btn_tx2_var;
		[Tooltip("イベント時間")]
		[SerializeField] private Text qs3002_list_event_txt1_var;
		[Tooltip("イベント内容")]
		[SerializeField] private Text qs3002_list_event_txt2_var;
		
		/// <summary>
		/// Stays -1 until SetUp copies the dungeon id in.
		/// </summary>
		private int id_ = -1;
		private List<CpQuestSceneFsm.EnemyEventData> event_list_;
		private float time_count_ = 0;
		private int event_index_ = 0;
		/// <summary>
		/// Seconds each event stays on screen; Update compares it against time_count_, which grows
		/// by Time.deltaTime every frame.
		/// </summary>
		private float change_wait = 5f;//切り替えタイム
		private CpServerTimeUpdater server_time_;
		private System.DateTime epoc_;
		
		public int ID{ get{ return id_;} }//IDを登録しておく
		
		
		public void SetUp(
			WorldDungeonTable.WorldDungeonData data,
			bool clear,
			List<CpQuestSceneFsm.EnemyEventData> event_data
			)
		{
			// The server clock component and the Unix epoch are looked up only on the first SetUp
			// and then kept, so setting the row up again skips the scene search.
			if (this.server_time_ == null){
				this.server_time_ = FindObjectOfType<CpServerTimeUpdater>();
				this.epoc_ = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			}
			//つけられたイベントを記録しておく
			this.event_list_ = event_data;
			// Restarts the rotation at the first event, so a reused row never points past the end
			// of a shorter list.
			this.event_index_ = 0;
			
			//共通
			this.qs3002_list_txt_var.text = data.WorldDungeonName;
			this.id_ = data.WorldDungeonId;
			this.qs3002_list_icon_adv_var.gameObject.SetActive(data.Type == (int)EnumDefine.QUEST_DUNGEON_TYPE.ADV);
			this.qs3002_list_icon_attribute_var.gameObject.SetActive(!(data.Type == (int)EnumDefine.QUEST_DUNGEON_TYPE.ADV));
			//クリア度アイコンの表示
			if(clear){
				this.qs3002_list_icon_clear_var.SetActive(true);
				this.qs3002_list_icon_new_var.SetActive(false);
			}else{
				this.qs3002_list_icon_clear_var.SetActive(false);
				this.qs3002_list_icon_new_var.SetActive(true);
			}
			// Types 4 and 6 show neither the clear icon nor the new icon, which overrides the
			// choice made just above.
			if(data.Type == 4 || data.Type == 6)
			{
				this.qs3002_list_icon_clear_var.SetActive(false);
				this.qs3002_list_icon_new_var.SetActive(false);
			}
			//イベント
			if(this.event_list_.Count > 0)
			{
				this.ChangeEventText();	
				this.btn_tx2_var.SetActive(true);
			}else{
				this.btn_tx2_var.SetActive(false);
			}
			//属性
			int attribute = (data.Element >= 0 && data.Element <= 7) ? data.Element :1;
			InternalSpriteLoadRequest(this.qs3002_list_icon_attribute_var.gameObject, string.Format("attribute{0}",attribute));
		}
		
		//アップデート
		public void Update()
		{
			if(event_list_.Count <= 0)
			{
				return;
			}
			this.SetupTime();
			// With three events the index steps 0, 1, 2 and wraps back to 0 after each wait.
			// SetupTime at the top of the next frame then shows the new index.
			if(this.time_count_ > this.change_wait)
			{
				this.ChangeEventText();
				this.time_count_ = 0f;
				this.event_index_ = ((this.event_list_.Count - 1) > this.event_index_) ? this.event_index_ + 1 : 0;	
			}
			this.time_count_ += Time.deltaTime;
		}
		
		private void ChangeEventText()
		{
			this.SetupTime();
		}
			
		private void SetupTime()
		{
			if (this.event_list_.Count > 0){
				// ServerTime is read as seconds since the Unix epoch and shifted to local time
				// before it is compared with the parsed close time.
				var nowDateTime = this.epoc_.AddSeconds(System.Convert.ToDouble(this.server_time_.ServerTime)).ToLocalTime();
				
				var endDate = System.DateTime.Parse(this.event_list_[this.event_index_].close_date_time_);
				var time = endDate - nowDateTime;
				
				// Only the largest nonzero unit is shown: 1 day 5 hours gives あと1日, and 2 hours 30
				// minutes gives あと2時間. Anything under a minute, or already past, falls through to
				// あと0分.
				if (time.Days > 0){
					this.qs3002_list_event_txt1_var.text = string.Format("あと{0}日", time.Days);
				}else if(time.Hours > 0){
					this.qs3002_list_event_txt1_var.text = string.Format("あと{0}時間", time.Hours);
				}else if (time.Minutes > 0){
					this.qs3002_list_event_txt1_var.text = string.Format("あと{0}分", time.Minutes);
				}else{
					this.qs3002_list_event_txt1_var.text = "あと0分";
				}
				this.qs3002_list_event_txt2_var.text = string.Format("{0}",this.event_list_[this.event_index_].event_title_);
			}
		}
				
		// ===========================================================================

		public void OnTweenComplete (CpGalsalorTween context){
		}

		/// <summary>
		/// The tween callbacks exist to satisfy ICpGalsalorTweenListener and take no action.
		/// </summary>
		public void OnTweenPause(CpGalsalorTween context){
		}

		public void OnTweenStart(CpGalsalorTween context)
		{
		}

		public void OnTweenUpdate(float value, CpGalsalorTween context)
		{
		}
	}
}
