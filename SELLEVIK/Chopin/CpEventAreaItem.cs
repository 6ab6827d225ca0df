/*
 * Drives one area banner in a quest list. SetUp fills the name, banner and attribute sprites,
 * status icons and ranking button from a WorldAreaData row, reads the area's open and close times,
 * and caches the scene FSM and server clock. Update then turns the server clock into local time
 * each frame and rewrites the remaining-time text for countdown events. Clicks go to a callback
 * supplied through OnClick. The ranking button builds one popup on first use and reuses it on
 * later taps. SetUp must run before either the countdown or the ranking popup can work.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK.Chopin.Unity5;

namespace SELLEVIK.Chopin
{
	public class CpEventAreaItem : CpUIChangeSprite
	{
		[SerializeField]
		private UnityEngine.UI.Image qe3004_btn_icon_boss_var;
		
		[SerializeField]
		private UnityEngine.UI.Image qe3004_btn_icon_attribute_var;
		
		[SerializeField]
		private UnityEngine.UI.Text  Text;
		
		[SerializeField]
		private UnityEngine.UI.Text  qe3004_btn_txt_time_var;
		
		[SerializeField]
		private GameObject qe3004_btn_icon_clear_var;
		
		[SerializeField]
		private GameObject qe3004_btn_icon_new_var;

		[SerializeField]
		private Animator new_effect_;

		[SerializeField]
		private GameObject	world_ranking_prefab_;

		[SerializeField]
		private GameObject	btn_ranking_;
		
		private Action on_click_;
		
		private System.DateTime epoc_;
		private System.DateTime op_time_;
		private System.DateTime cl_time_;

		/// <summary>
		/// Stays -1 until SetUp writes the area id.
		/// </summary>
		private int id_ = -1;
		/// <summary>
		/// -1 until SetUp, which sets 0, or 1 for the event types that show a countdown; Update
		/// checks for 1.
		/// </summary>
		private int event_holding_ = -1;

		private CpQuestSceneFsm fsm_;
		private WorldAreaTable.WorldAreaData area_data_;
		private CpWorldRankingPopup ranking_popup_ = null;
		private CpMasterData master_data_;

		private CpServerTimeUpdater server_time_;

		public Action OnClick { set { on_click_   = value; } }
		
		public int ID { get { return id_; } }

		public void Initialize() {

		}

		public void SetUp(WorldAreaTable.WorldAreaData data, bool is_new, CpMasterData master_data = null)
		{
			Text.text = data.AreaName;
			id_ = data.AreaId;

			// 属性
			int attribute = (data.Attribute >= 0 && data.Attribute <= 7) ? data.Attribute : 1;

			SpriteLoadRequest(data.BannerPrefabName, qe3004_btn_icon_boss_var.gameObject);
			if( qe3004_btn_icon_attribute_var != null)
			{
				// attribute is the clamped value, so a data attribute of 9 falls outside 0 to 7
				// and requests attribute1.
				InternalSpriteLoadRequest(qe3004_btn_icon_attribute_var.gameObject, string.Format("attribute{0}",attribute));
			}

			bool isView = false;
			// Reset to 0 first so that an item reused for a non-event area stops refreshing a
			// countdown it showed before.
			this.event_holding_ = 0;
			// Only advent, guerrilla and limited events show the countdown text. For other types Update
			// does not touch it.
			if(data.EventType == EnumDefine.QUEST_EVENT_TYPE.ADVENT || data.EventType == EnumDefine.QUEST_EVENT_TYPE.GUERRILLA || data.EventType == EnumDefine.QUEST_EVENT_TYPE.LIMITED) {
				this.event_holding_ = 1;
				isView = true;
			}
			qe3004_btn_txt_time_var.gameObject.SetActive(isView);

			// Exactly one of the two icons is active afterwards, chosen only by the flag passed
			// in.
			if (is_new) {
				qe3004_btn_icon_clear_var.gameObject.SetActive(true);
				qe3004_btn_icon_new_var.gameObject.SetActive(false);
			}else {
				qe3004_btn_icon_clear_var.gameObject.SetActive(false);
				qe3004_btn_icon_new_var.gameObject.SetActive(true);
			}

			if(btn_ranking_ != null){
				// The ranking button appears only for advent events.
				btn_ranking_.SetActive(data.EventType == EnumDefine.QUEST_EVENT_TYPE.ADVENT);
			}


			// EpocTime
			this.epoc_ = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// If no time row comes back, op_time_ and cl_time_ keep their previous values, which
			// is DateTime.MinValue on a fresh item.
			WorldAreaTablePeer.AreaIdtoDateTime work = WorldAreaTablePeer.GetDateTimeData(data.world_area_id_, data.area_id_, data.world_id_);
			if(work != null)
			{
				this.op_time_ = DateTime.Parse(work.open_time_);
				this.cl_time_ = DateTime.Parse(work.close_time_);
			}

			// The FSM is looked up on every SetUp, while the server clock below is found once and
			// then kept.
			fsm_ = GameObject.FindObjectOfType<CpQuestSceneFsm>();
			area_data_ = data;
			master_data_ = master_data;

			if(server_time_ == null){
				server_time_ = GameObject.FindObjectOfType<CpServerTimeUpdater>();
			}
		}
		
		/// <summary>
		/// ServerTime is read as seconds since the Unix epoch held in epoc_, then converted to
		/// local time so it can be compared with the parsed open and close times.
		/// </summary>
		private void Update() 
		{
			//サーバー時間が取得できていなければ無視
			if(server_time_ == null)
			{
				return;
			}

			// 日付変換
			DateTime now = this.epoc_.AddSeconds(Convert.ToDouble(server_time_.ServerTime) ).ToLocalTime();

			// EventIcon FeverTime
			if(this.event_holding_ == 1) {
				// Before opening, the text is left as it was. Once open, it shows the largest
				// nonzero unit left: 2 days 5 hours gives the day text with 2, and 0 days 3 hours
				// 20 minutes gives the hour text with 3. After closing, the span is negative,
				// every part is below 1, and the zero-minutes text is shown.
				if(this.op_time_ < now) {
					TimeSpan time_span = this.cl_time_-now;
					if(time_span.Days > 0) {
						qe3004_btn_txt_time_var.text = string.Format("あと{0}日", time_span.Days);
					}else if(time_span.Hours > 0) {
						qe3004_btn_txt_time_var.text = string.Format("あと{0}時間", time_span.Hours);
					}else if(time_span.Minutes > 0) {
						qe3004_btn_txt_time_var.text = string.Format("あと{0}分", time_span.Minutes);
					}else {
						qe3004_btn_txt_time_var.text = "あと0分";
					}
				}
			}
			
		}
		
		public void OnClickBtn()
		{
			if(on_click_ != null) {
				on_click_();
			}
		}

		/// <summary>
		/// Requires SetUp to have run, since fsm_, area_data_ and master_data_ are only assigned
		/// there. The popup is instantiated and added to the foreground canvas on the first tap
		/// only; later taps reopen the same instance.
		/// </summary>
		public void OnClickRankingBtn()
		{
			//ワンショットSE
			fsm_.PlaySE(CpSoundEnum.kTapSoundId);

			if(ranking_popup_ == null){
				ranking_popup_ = GameObject.Instantiate(world_ranking_prefab_).GetComponent<CpWorldRankingPopup>();
				ranking_popup_.Init();

				fsm_.AddForeGroundCanvas(ranking_popup_);

			}

			ranking_popup_.OpenPopup(fsm_,CpWorldRankingPopup.eOpenType.SUBJUGATION,area_data_, master_data_);
		}

		public void OpnenNewQuest()
		{
			// The effect object is activated before the trigger is set so that its Animator is
			// running to react to it.
			this.new_effect_.gameObject.SetActive( true );
			this.new_effect_.SetTrigger( "Open" );
		}

		public void CloseNewQuest(){
			this.new_effect_.gameObject.SetActive( false );
		}
	}

}
