/*
 * Shows one quest-select area as a clickable icon and reports taps back to whoever set it up.
 * Awake binds the child parts and stores an empty area record. SetUp then takes one of two paths:
 * it fills in the name, sprite, clear/new badges and built-in button, or, for a lobby area, loads
 * a prefab asynchronously and wires that prefab's Button instead. Both paths send clicks through
 * OnClick to the callback given to SetUp. Close hides the icon and removes listeners, and it
 * destroys any lobby instance and unloads its prefab through the owner kept by SetUp.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// クエストセレクト画面エリアのアイコンボタン.
	/// </summary>
	public class CpAreaIconButtonItem : Graphic.ICpUIBase
	{
		/// <summary>
		/// New 新しく解放されたエリアのアイコン.
		/// </summary>
		public static string kNewestIconPrefabPath = "UI/QuestSelect/NewestIcon";

		private class Components : ITransformToClassBinder
		{
			public Button button = null;
			public Image area_icon_image = null;

			public Transform clear_icon = null;
			public Transform new_icon = null;
			public RectTransform newest_icon = null;

			public Transform area_name_box = null;
			public Text area_name_text = null;

			public Transform root = null;

			public Transform lobby_icon = null;

			public Animator new_area_animation = null;
		}

		private CpApplicationUIBase owner_ = null;
		private readonly Components ui_ = new Components();

		/// <summary>
		/// Starts as an empty lambda so that OnClick does nothing before SetUp supplies the real
		/// callback.
		/// </summary>
		private System.Action<WorldAreaTable.WorldAreaData, GameObject> btn_callback_ = (arg1, arg2) => { };

		/// <summary>
		/// ワールドエリアデータ取得.
		/// </summary>
		public WorldAreaTable.WorldAreaData WorldAreaData { get; private set; }

		private void Awake()
		{
			ui_.Bind(GetComponent<Transform>());

			GetComponent<Transform>().TryGetComponent<Animator>((animator) =>
			{
				ui_.new_area_animation = animator;
			});

			// Gives the icon an empty area record before any SetUp, so code that reads
			// WorldAreaData on a pooled icon that was never placed gets an object to compare.
			WorldAreaData = new WorldAreaTable.WorldAreaData();
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		/// <param name="owner">オーナー.</param>
		/// <param name="data">データ.</param>
		/// <param name="is_cleared">クリア済みか.</param>
		/// <param name="is_newest">新しい地域か.</param>
		/// <param name="is_lobby">ロビー地域か.</param>
		public void SetUp(CpApplicationUIBase owner, WorldAreaTable.WorldAreaData data, bool is_cleared, bool is_newest, bool is_lobby, System.Action<WorldAreaTable.WorldAreaData, GameObject> selected_area_action)
		{
			owner_ = owner;
			WorldAreaData = data;
			btn_callback_ = selected_area_action;

			// 新しい場所ではないなら.
			if (!is_newest && ui_.newest_icon != null)
			{
				// A pooled icon may still carry the badge from an earlier SetUp, so the badge is
				// removed when this area is not the newest.
				GameObject.Destroy(ui_.newest_icon.gameObject);
			}

			if (!is_lobby)
			{
				ui_.area_name_box.gameObject.SetActive(true);
				ui_.area_name_text.text = WorldAreaData.AreaName;

				// アイコン読込.
				owner.LoadSprite(WorldAreaData.PrefabName, (sprites) =>
				{
					// An empty sprite array leaves the current image untouched; otherwise the
					// first sprite is used and the image is resized to its native size.
					if (sprites.Length > 0)
					{
						ui_.area_icon_image.sprite = sprites[0];
						ui_.area_icon_image.SetNativeSize();
					}
				});

				// New Clear アニメーション.
				ui_.new_icon.gameObject.SetActive(!is_cleared);
				ui_.clear_icon.gameObject.SetActive(is_cleared);

				// NEWエリアのアイコン生成.
				if (is_newest && ui_.newest_icon == null)
				{
					// The badge is created only when none exists, so repeated SetUp calls never
					// stack more than one.
					ui_.newest_icon = GameObject.Instantiate(Resources.Load<RectTransform>(kNewestIconPrefabPath));
					ui_.newest_icon.SetParent(this.transform, false);
				}


				// ボタン.
				ui_.button.gameObject.SetActive(true);
				// Clearing first means a pooled icon that is set up several times still calls
				// OnClick once per tap.
				ui_.button.onClick.RemoveAllListeners();
				ui_.button.onClick.AddListener(OnClick);
			}
			else
			{
				// The built-in button is hidden only in the success callback; the failure callback
				// does nothing.
				owner.GetResourceManager().LoadAsync<GameObject>(WorldAreaData.PrefabName, null, (resource, user_data) =>
				{
					{
						ui_.button.gameObject.SetActive(false);
						this.ui_.lobby_icon = Instantiate((GameObject)(resource)).GetComponent<RectTransform>();
						this.ui_.lobby_icon.SetParent(ui_.root, false);

						Button position_button = ui_.lobby_icon.GetComponent<Button>();
						position_button.onClick.RemoveAllListeners();
						position_button.onClick.AddListener(OnClick);
					}
				}, (uri, user_data) =>
				{
				});

				ui_.area_name_box.gameObject.SetActive(false);
				ui_.new_icon.gameObject.SetActive(false);
				ui_.clear_icon.gameObject.SetActive(false);
			}
		}

		public override void Open()
		{
			gameObject.SetActive(true);
		}

		public override void Close()
		{
			gameObject.SetActive(false);

			ui_.button.onClick.RemoveAllListeners();

			if (ui_.lobby_icon != null)
			{
				ui_.lobby_icon.GetComponent<Button>().onClick.RemoveAllListeners();
				GameObject.Destroy(ui_.lobby_icon.gameObject);
				// Releases the prefab loaded in SetUp's lobby branch; owner_ must already have
				// been set by SetUp.
				owner_.GetResourceManager().Unload(WorldAreaData.PrefabName);
			}
		}

		/// <summary>
		/// 開閉アニメーション開始.
		/// </summary>
		public void StartNewAreaAnimation()
		{
			ui_.new_area_animation.SetTrigger("Open");
		}

		/// <summary>
		/// クリック時イベント.
		/// </summary>
		private void OnClick()
		{
			btn_callback_(this.WorldAreaData, this.gameObject);
		}
	}
}
