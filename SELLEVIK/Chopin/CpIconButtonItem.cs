/*
 * Shows one world on the quest map as a point with a name, a clear or new marker and an optional
 * newest badge, and forwards clicks to a callback set through SetBtnCallback. Locked, UnLock and
 * UnLocked only record a request. A per-frame observable created in Awake then fires the matching
 * Animator trigger on the next update and resets the request to NONE. If several requests are made
 * within one frame, only the last one is played.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// クエストマップ画面エリアのアイコンボタン.
	/// </summary>
	public class CpIconButtonItem : Graphic.ICpUIBase
	{
		public static string kNewestIconPrefabPath = "UI/QuestSelect/NewestIcon";
		/// <summary>
		/// NONE means no trigger is pending; each other value maps to one Animator trigger.
		/// </summary>
		enum ANIMATION_TYPE
		{
			NONE,
			LOCKED,
			UNLOCK,
			UNLOCKED,
		}
		[Tooltip("クリア")][SerializeField] private GameObject qs3001_map_point_icon_clear_var = null;
		[Tooltip("ニュー")][SerializeField] private GameObject qs3001_map_point_icon_new_var = null;
		[Tooltip("テキスト")][SerializeField] private Text qs3001_map_point_label_txt_var = null;
		[Tooltip("アニメーション")][SerializeField] private Animator anim_ = null;

		private RectTransform newest_icon_ = null;

		private System.Action<WorldTable.WorldData, GameObject> btn_callback_;

		private ANIMATION_TYPE animation_type_ = ANIMATION_TYPE.NONE;

		/// <summary>
		/// ワールドデータ取得.
		/// </summary>
		public WorldTable.WorldData WorldData
		{
			get;
			private set;
		}

		/// <summary>
		///  ステータス初期化.
		/// </summary>
		private void Awake()
		{
			// Updateの代わり.
			this.UpdateAsObservable()
				.Where(_ => (animation_type_ != ANIMATION_TYPE.NONE))
				.Subscribe(x =>
				{
					// Each case clears the request before it sets its trigger, so every request
					// fires its trigger once.
					switch (animation_type_)
					{
						case ANIMATION_TYPE.LOCKED:
							{
								animation_type_ = ANIMATION_TYPE.NONE;
								this.anim_.SetTrigger("Locked");
							}
							break;

						case ANIMATION_TYPE.UNLOCK:
							{
								animation_type_ = ANIMATION_TYPE.NONE;
								this.anim_.SetTrigger("Open");
							}
							break;

						case ANIMATION_TYPE.UNLOCKED:
							{
								animation_type_ = ANIMATION_TYPE.NONE;
								this.anim_.SetTrigger("Opened");
							}
							break;
					}
				});
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		/// <param name="world_data">ワールドデータ.</param>
		/// <param name="is_cleared">クリア済みか.</param>
		/// <param name="is_newest">新しいワールドか.</param>
		public void SetUp(WorldTable.WorldData world_data, bool is_cleared, bool is_newest)
		{
			WorldData = world_data;
			qs3001_map_point_label_txt_var.text = WorldData.WorldName;
			qs3001_map_point_icon_clear_var.SetActive(is_cleared);
			// The new marker shows exactly when the clear marker does not.
			qs3001_map_point_icon_new_var.SetActive(!is_cleared);

			// NEWエリアのアイコン生成.
			if (is_newest && newest_icon_ == null)
			{
				// The badge is created only when none exists yet; SetUp never removes an existing
				// one.
				newest_icon_ = GameObject.Instantiate(Resources.Load<RectTransform>(kNewestIconPrefabPath));
				newest_icon_.SetParent(this.transform, false);
			}
		}

		/// <summary>
		/// ボタン押下.
		/// </summary>
		public void OnClick()
		{
			// Nothing happens until SetBtnCallback has supplied a callback.
			if (btn_callback_ != null)
			{
				btn_callback_(this.WorldData, this.gameObject);
			}
		}

		/// <summary>
		/// 解放アニメーション.
		/// </summary>
		public void UnLock()
		{
			this.animation_type_ = ANIMATION_TYPE.UNLOCK;
		}

		/// <summary>
		/// 解放済のアニメーション.
		/// </summary>
		public void UnLocked()
		{
			this.animation_type_ = ANIMATION_TYPE.UNLOCKED;
		}

		/// <summary>
		///  進行不可アニメーション.
		/// </summary>
		public void Locked()
		{
			this.animation_type_ = ANIMATION_TYPE.LOCKED;
		}

		public override void Open()
		{
			gameObject.SetActive(true);
		}

		public override void Close()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// コールバックを設定.
		/// </summary>
		/// <param name="callback">コールバック.</param>
		public void SetBtnCallback(System.Action<WorldTable.WorldData, GameObject> callback)
		{
			btn_callback_ = callback;
		}
	}
}
