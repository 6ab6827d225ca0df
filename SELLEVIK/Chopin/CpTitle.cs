/*
 * Drives the title screen. Awake hides the start controls, link buttons, info background,
 * cache-delete button and cache text until SetUp shows them according to its flags and wires each
 * button to raise a matching event. The version and user id given to SetUp are kept, so
 * UpdateUserId and UpdateAppVersion can rebuild the info text when either changes. The start click
 * also restarts a header ticker and hooks a maintenance alert before raising OnClickStartEvent.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;


namespace SELLEVIK.Chopin
{
	public class CpTitle : CpApplicationAnimatorUIBase
	{
		[Tooltip("スタート文字列")]
		[SerializeField] private RectTransform title_start_text_var;
		[Tooltip("スタートボタン")]
		[SerializeField] private Button title_start_btn_var;
		[Tooltip("スクエニブリッジボタン")]
		[SerializeField] private Button sqexbridge_btn_var;
		[Tooltip("FFポータルボタン")]
		[SerializeField] private Button ffportal_btn_var;
		[Tooltip("情報テキスト")]
		[SerializeField] private Text info_txt_var;
		[Tooltip("情報テキスト背景")]
		[SerializeField] private GameObject info_txt_background_var;
		[Tooltip("キャッシュ削除ボタン")]
		[SerializeField] private Button asset_delete_btn_var;
		[Tooltip("Androidキャッシュテキスト")]
		[SerializeField] private Text android_cache_txt_var;
		[Tooltip("イベント用テキストルート")]
		[SerializeField] private RectTransform system_message_root;
		[Tooltip("イベント用テキスト")]
		[SerializeField] private Text system_message_txt_var;
		
		/// <summary>
		/// A value of 0 or below keeps the ID line out of the info text.
		/// </summary>
		private long user_id_;
		private readonly string kVerStr = "Ver. ";
		private readonly string kUserIdStr = "ID: ";
		private readonly string kLineBreak = "\n";
		private string app_version_ = string.Empty;
		
		public event Action OnClickStartEvent;
		public event Action OnClickDaltalorBridgeEvent;
		public event Action OnClickFfportalEvent;
		public event Action OnClickAssetDeleteEvent;
		
		
		/// <summary>
		/// Hides everything SetUp later enables, so nothing can be clicked before SetUp runs; the
		/// system message root is left for SetUp to set.
		/// </summary>
		private void Awake()
		{
			title_start_text_var.gameObject.SetActive(false);
			title_start_btn_var.gameObject.SetActive(false);
			
			sqexbridge_btn_var.gameObject.SetActive(false);
			ffportal_btn_var.gameObject.SetActive(false);
			info_txt_background_var.gameObject.SetActive(false);
			asset_delete_btn_var.gameObject.SetActive(false);
			android_cache_txt_var.transform.parent.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Destroys each child of this component's transform, counting down from the last index so
		/// each removal leaves the lower indices still to visit unchanged.
		/// </summary>
		private void DestroyChildren(Transform t)
		{
			for(int i = base.transform.childCount - 1; 0 <= i; --i)
			{
				var child = base.transform.GetChild (i);
				Destroy(child.gameObject);
			}
		}
		
		/// <summary>
		/// Only the buttons whose listeners are removed are null-checked; the other fields are just
		/// cleared, and the children are destroyed before base teardown.
		/// </summary>
		protected override void OnDestroy()
		{
			title_start_text_var   = null;
			if(null != title_start_btn_var)
			{
				title_start_btn_var.onClick.RemoveAllListeners();
			}
			title_start_btn_var = null;
			
			if(null != sqexbridge_btn_var)
			{
				sqexbridge_btn_var.onClick.RemoveAllListeners();
			}
			sqexbridge_btn_var = null;
			
			if(null != ffportal_btn_var)
			{
				ffportal_btn_var.onClick.RemoveAllListeners();
			}
			ffportal_btn_var = null;
			
			info_txt_var   = null;
			info_txt_background_var = null;
			
			if(null != asset_delete_btn_var)
			{
				asset_delete_btn_var.onClick.RemoveAllListeners();
			}
			asset_delete_btn_var = null;
			
			OnClickStartEvent  = null;
			OnClickDaltalorBridgeEvent = null;
			OnClickFfportalEvent = null;
			OnClickAssetDeleteEvent = null;
			
			DestroyChildren(base.transform);
			
			base.OnDestroy();
		}
		
		/// <summary>
		/// Each button's listeners are reset before adding, so repeated calls don't stack handlers;
		/// hidden buttons stay wired. Example: SetUp("1.2") shows all three flagged buttons, hides
		/// the cache text and, with a null message, hides the system message root.
		/// </summary>
		public void SetUp(string app_version, long user_id = 0,  bool daltalor_bridge_button_active = true, bool ffportal_button_active = true, bool cache_clear_button_active = true, bool android_cache_text_active = false, string system_message = null)
		{
			app_version_ = app_version;
			user_id_ = user_id;
			
			title_start_text_var.gameObject.SetActive(true);
			title_start_btn_var.gameObject.SetActive(true);
			title_start_btn_var.onClick.RemoveAllListeners();
			title_start_btn_var.onClick.AddListener(this.OnClick_StartButton);
			
			sqexbridge_btn_var.gameObject.SetActive(daltalor_bridge_button_active);
			sqexbridge_btn_var.onClick.RemoveAllListeners();
			sqexbridge_btn_var.onClick.AddListener(this.OnClick_DaltalorBridgeButton);
			
			ffportal_btn_var.gameObject.SetActive(ffportal_button_active);
			ffportal_btn_var.onClick.RemoveAllListeners();
			ffportal_btn_var.onClick.AddListener(this.OnClick_FfportalButton);
			
			asset_delete_btn_var.gameObject.SetActive(cache_clear_button_active);
			asset_delete_btn_var.onClick.RemoveAllListeners();
			asset_delete_btn_var.onClick.AddListener(this.OnClick_AssetDeleteButton);

			info_txt_background_var.gameObject.SetActive(true);
			SetInfoText (app_version_, user_id_);
			
			if(null != system_message_root)
			{
				system_message_root.gameObject.SetActive (!string.IsNullOrEmpty (system_message));
			}
			
			if(null != system_message_txt_var)
			{
				system_message_txt_var.text = system_message;
			}
			
			// The cache text's container is toggled, not the Text itself.
			if (android_cache_text_active) {
				android_cache_txt_var.transform.parent.gameObject.SetActive(true);
				android_cache_txt_var.text = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10016);
			} else {
				android_cache_txt_var.transform.parent.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Redraws only on a real change, reusing the stored version.
		/// </summary>
		public void UpdateUserId(long user_id) {
			if (user_id_ == user_id) return;
			user_id_ = user_id;
			SetInfoText (app_version_, user_id_);
		}

		public void UpdateAppVersion(string app_version) {
			if (app_version_ == app_version) return;
			app_version_ = app_version;
			SetInfoText (app_version_, user_id_);
		}
		
		/// <summary>
		/// Example: version "1.2" and id 42 give "Ver. 1.2", a newline, then "ID: 42"; with id 0
		/// only "Ver. 1.2" is written.
		/// </summary>
		private void SetInfoText(string app_version, long user_id) {
			var sb = new StringBuilder();
			sb.Append(kVerStr).Append(app_version);
			if(0 < user_id) {
				sb.Append(kLineBreak).Append(kUserIdStr).Append(user_id);
			}
			info_txt_var.text = sb.ToString();
		}
		
		/// <summary>
		/// The header is looked up at click time, and the ticker step is skipped if it or its
		/// Ticker is missing. FindObjectsOfTypeAll also returns inactive objects; only the first
		/// alert found is hooked.
		/// </summary>
		private void OnClick_StartButton()
		{
			CpHeader cpHeader = FindObjectOfType<CpHeader>();
			if (cpHeader != null && cpHeader.Ticker != null) {
				cpHeader.Ticker.StartUp();
				cpHeader.Ticker.Restart ();
			}
			var maintenanceAlerts = Resources.FindObjectsOfTypeAll<UIHeaderMaintenanceAlert> ();
			if ( maintenanceAlerts.Length > 0) maintenanceAlerts [0].SetUpListener ();
			
			if(null != OnClickStartEvent) {OnClickStartEvent();}
		}
		
		/// <summary>
		/// Raises its event only when something has subscribed.
		/// </summary>
		private void OnClick_DaltalorBridgeButton()
		{
			if(null != OnClickDaltalorBridgeEvent) {OnClickDaltalorBridgeEvent();}
		}
		
		private void OnClick_FfportalButton()
		{
			if(null != OnClickFfportalEvent) {OnClickFfportalEvent();}
		}
		
		private void OnClick_AssetDeleteButton()
		{
			if(null != OnClickAssetDeleteEvent) {OnClickAssetDeleteEvent();}
		}
	}

}
