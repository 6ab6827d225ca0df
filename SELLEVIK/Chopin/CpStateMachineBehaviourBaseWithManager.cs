using UnityEngine;
using System;
using System.Collections.Generic;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Audio;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Cp state machine behaviour base with manager.
	/// </summary>
	public class CpStateMachineBehaviourBaseWithManager : CpStateMachineBehaviourBase, ICpAudioListener
	{
		/// <summary>
		/// The scene renderer.
		/// </summary>
		protected CpSceneRenderer scene_renderer_;

		/// <summary>
		/// The resource manager.
		/// </summary>
		protected CpResourceManager resource_manager_;

		/// <summary>
		/// The audio manager.
		/// </summary>
		protected CpAudioManager audio_manager_;

		/// <summary>
		/// The sprite manager.
		/// </summary>
		protected CpSpriteManager sprite_manager_;

		/// <summary>
		/// The common loading.
		/// </summary>
		protected CpCommonLoading common_loading_;

		/// <summary>
		/// The loading. 画像ロード完了するまでフリーズ対策用.
		/// </summary>
		protected CpCommonPopS1Btn common_pop_s1_;

		/// <summary>
		/// SPRITEロード中のURLリスト.
		/// </summary>
		private List<string> requested_load_sprite_url_list_ = new List<string>();

		/// <summary>
		/// Gets the sprite manager.
		/// </summary>
		/// <returns>The sprite manager.</returns>
		public CpSpriteManager GetSpriteManager()
		{
			if (null == sprite_manager_)
			{
				sprite_manager_ = GameObject.FindObjectOfType<CpSpriteManager>();
			}
			return sprite_manager_;
		}

		/// <summary>
		/// Gets the audio manager.
		/// </summary>
		/// <returns>The audio manager.</returns>
		public CpAudioManager GetAudioManager()
		{
			if (null == audio_manager_)
			{
				audio_manager_ = GameObject.FindObjectOfType<CpAudioManager>();
			}
			return audio_manager_;
		}

		/// <summary>
		/// Gets the resource manager.
		/// </summary>
		/// <returns>The resource manager.</returns>
		public CpResourceManager GetResourceManager()
		{
			if (null == resource_manager_)
			{
				resource_manager_ = GameObject.FindObjectOfType<CpResourceManager>();
			}
			return resource_manager_;
		}

		/// <summary>
		/// Gets the common loading.
		/// </summary>
		/// <returns>The common loading.</returns>
		public CpCommonLoading GetCommonLoading()
		{
			if (null == common_loading_)
			{
				// A missing CpUICommonManager throws here, and a null CommonLoading is not cached,
				// so the lookup is repeated on the next call.
				common_loading_ = GameObject.FindObjectOfType<CpUICommonManager>().CommonLoading;
			}
			return common_loading_;
		}

		/// <summary>
		/// Gets the scene renderer.
		/// </summary>
		/// <returns>The scene renderer.</returns>
		public CpSceneRenderer GetSceneRenderer()
		{
			if (null == scene_renderer_)
			{
				scene_renderer_ = GameObject.FindObjectOfType<CpSceneRenderer>();
			}
			return scene_renderer_;
		}

		/// <summary>
		/// Gets the fore ground canvas.
		/// </summary>
		/// <returns>The fore ground canvas.</returns>
		public CpCanvas GetForeGroundCanvas()
		{
			return GetSceneRenderer().ForegroundCanvas;
		}

		/// <summary>
		/// Loads the sprite.
		/// </summary>
		/// <param name="url">URL.</param>
		/// <param name="callback">Callback.</param>
		public void LoadSprite(string url, System.Action<Sprite[]> callback)
		{
			if (string.IsNullOrEmpty(url))
			{
				// An empty URL completes at once with null, so the callback must tolerate a null
				// sprite array.
				callback(null);
				return;
			}

			// Each URL is tracked until its callback fires, so CancelLoadSpriteAll can cancel the
			// loads that are still outstanding.
			requested_load_sprite_url_list_.Add(url);

			// Create callback to match success and failed callbacks header only
			Action<SpriteLoadResult> complete_load = delegate(SpriteLoadResult result) {
				// Only URLs that are still tracked trigger the callback, so a result that arrives
				// after CancelLoadSpriteAll is dropped. When the same URL is requested twice, each
				// result removes one entry.
				if (requested_load_sprite_url_list_.Contains(result.URI))
				{
					requested_load_sprite_url_list_.Remove(result.URI);
					if (callback != null) {
						callback(result.LoadedSpriteList);
					}
				}
			};

			GetSpriteManager().Load(url, null, 
				delegate(SpriteLoadResult success_result) {
					complete_load(success_result);
				},
				delegate(SpriteLoadResult failed_result) {
					complete_load(failed_result);
				}
			);
		}

		/// <summary>
		/// Cancels the load sprite all.
		/// </summary>
		public void CancelLoadSpriteAll() {
			requested_load_sprite_url_list_.ForEach (delegate(string url) {
				GetSpriteManager().LoadCancel(url);
			});
			requested_load_sprite_url_list_.Clear ();
		}

		/// <summary>
		/// 再生中のSEを格納.
		/// </summary>
		private List<CpAudioController> se_list_ = new List<CpAudioController>();

		/// <summary>
		/// 指定SEを再生する.
		/// </summary>
		/// <param name="sound_id">Sound identifier.</param>
		public void PlaySE(string sound_id)
		{
			var se = GetSE(sound_id);
			if(se != null)
			{
				se.SetListener(this);
				se.Play();
			}
		}

		/// <summary>
		/// SEのAudioControllerを取得する.
		/// </summary>
		/// <returns>The se.</returns>
		/// <param name="sound_id">Sound identifier.</param>
		private CpAudioController GetSE(string sound_id)
		{
			var audio_manager = GetAudioManager();
			// Every call creates a new controller, and OnAudioStop destroys it again once this
			// object is registered as its listener.
			var controller = audio_manager.Create(string.Format("{0}.akb", sound_id), CpAudioCategory.TYPE_SE);
			se_list_.Add(controller);
			return controller;
		}

		/// <summary>
		/// Raises the audio play event.
		/// </summary>
		/// <param name="controller">Controller.</param>
		public void OnAudioPlay(CpAudioController controller)
		{
		}

		/// <summary>
		/// Raises the audio stop event.
		/// </summary>
		/// <param name="controller">Controller.</param>
		public void OnAudioStop(CpAudioController controller)
		{
			// Only controllers created through GetSE are destroyed here; the Contains check keeps
			// a second stop event from destroying one twice.
			if (se_list_.Contains(controller))
			{
				se_list_.Remove(controller);
				GetAudioManager().Destroy(controller);
			}
		}

		/// <summary>
		/// クラスID = 職業がかかわる アイコン
		/// </summary>
		/// <returns>The job icon path.</returns>
		/// <param name="job_id">Job identifier.</param>
		public string GetJobIconPath(int job_id)
		{
			var data = JobTablePeer.GetByPrimaryKey(job_id);
			return data.ThumbPath;
		}

		/// <summary>
		/// 装備のサムネイルパス
		/// </summary>
		/// <returns>The equipment thumbnail.</returns>
		/// <param name="equipment_id">Equipment id.</param>
		public string GetEquipmentThumbnailSmallPath(int equipment_id)
		{
			var data = GetGameMain().MasterData.GetEquipmentInfoAtEquipmentId(equipment_id);
			return data.ThumbPath;
		}

		/// <summary>
		/// アビリティのアイコンパス
		/// </summary>
		/// <returns>The ability icon path.</returns>
		/// <param name="ability_status_id">Ability status identifier.</param>
		/// <param name="asset_category">Asset category.</param>
		public string GetAbilityIconPath(int ability_status_id, EnumDefine.ASSET_CATEGORY asset_category)
		{
			var ability_status_data = AbilityStatusTablePeer.GetAbilityStatusData(ability_status_id, asset_category);
			return AbilityTablePeer.GetAbilityData(ability_status_data.AbilityId, ability_status_data.AssetCategory).ThumbPath;
		}

		/// <summary>
		/// 切断演出用の共通表示
		/// </summary>
		/// <returns>The common pop s1 btn.</returns>
		public CpCommonPopS1Btn GetCommonPopS1Btn()
		{
			if (null == common_pop_s1_)
			{
				common_pop_s1_ = GameObject.FindObjectOfType<CpUICommonManager>().CommonPopS1Btn;
			}
			return common_pop_s1_;
		}

		/// <summary>
		/// 通信エラー発生時のメッセージ
		/// </summary>
		/// <returns>The network error message.</returns>
		/// <param name="command_id">Command identifier.</param>
		public string GetNetworkErrMsg(int? command_id = null)
		{
			return CpDefine.NetworkErrMsg;
		}

		/// <summary>
		/// キャンバスのサイズを返す
		/// </summary>
		/// <returns>The canvas size.</returns>
		public Vector2 GetCanvasSize()
		{
			if (null != Camera.main)
			{
				Vector3 screen_point = Camera.main.ViewportToScreenPoint(Vector3.one);
				float aspect = screen_point.y / screen_point.x;
				// The height-to-width ratio is truncated to hundredths and matched exactly. For
				// example, 1136/640 = 1.775 becomes 177 and maps to 640x1136. Any ratio not listed
				// falls back to 640x960.
				switch((int)(aspect * 100.0f))
				{
				case 133:
					return new Vector2(720.0f, 960.0f);
				case 150:
					return new Vector2(640.0f, 960.0f);
				case 177:
					return new Vector2(640.0f, 1136.0f);
				case 160:
					return new Vector2(640.0f, 1024.0f);
				}
			}
			return new Vector2(640.0f, 960.0f);
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected override void OnDestroy()
		{
			CancelLoadSpriteAll ();
			scene_renderer_ = null;
			resource_manager_ = null;
			audio_manager_ = null;
			sprite_manager_ = null;
			common_loading_ = null;
			common_pop_s1_ = null;
			// The listener is cleared before the list is emptied, so stop events that arrive later
			// do not call back into this destroyed object.
			se_list_.ForEach(delegate(CpAudioController e){e.SetListener(null);});
			se_list_.Clear();
			base.OnDestroy();
		}
	}
}
