/*
 * Builds the area map for one world from three parts: a pool of eight area icons, a locator layout
 * that gives their positions, and the map image behind them. Setup reopens the icon root, creates
 * the pool on first use and closes every icon. It then loads the locator layout, places one pooled
 * icon for each non-VALOR area with a matching locator, and last loads the map and runs the
 * completion callback. VALOR areas use the separate faith icon instead. Both loaders remember the
 * loaded path and skip reloading when the same path is asked for again; OnDestroy unloads the
 * remembered paths. ReadyNewAreaAnimation and StartNewAreaAnimation are called in that order to
 * hide and then reveal newly opened areas.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpAreaSelectItem : CpApplicationUIBase
	{
		/// <summary>
		/// Size of the icon pool; Setup hands out pool entries in order, one per placed area.
		/// </summary>
		private const int ICON_MAX = 8;

		private class Components : ITransformToClassBinder
		{
			public RectTransform area_map_attachpoint = null;	// 地域マップアタッチポイント.
			public RectTransform area_map = null;				// エリアマップ.

			public RectTransform area_icon_locator = null;		// アイコン位置特定系.
			public CpAreaIconButtonItem area_icon_origin = null;
			/// <summary>
			/// The pool, filled once by Setup and reused by every later Setup until Unload empties
			/// it.
			/// </summary>
			public List<CpAreaIconButtonItem> area_icon_list = new List<CpAreaIconButtonItem>();
			/// <summary>
			/// Icons held back by ReadyNewAreaAnimation until StartNewAreaAnimation opens them.
			/// </summary>
			public List<CpAreaIconButtonItem> new_area_icon_list = new List<CpAreaIconButtonItem>();
			public RectTransform area_icon_root = null;
			public FaithAreaIcon faith_are_icon = null;
		}

		private readonly Components ui_ = new Components();

		/// <summary>
		/// Path of the map prefab currently loaded; CreateAreaMap compares against it to skip a
		/// reload, and OnDestroy unloads it.
		/// </summary>
		private string area_map_parefab_path_ = string.Empty;
		private string area_icon_locator_prefab_path_ = string.Empty;

		/// <summary>
		/// Receives the tapped area and the GameObject of the tapped icon; taps on the faith icon
		/// pass null for the GameObject.
		/// </summary>
		public System.Action<WorldAreaTable.WorldAreaData, GameObject> OnSelectedArea = (WorldAreaTable.WorldAreaData arg1, GameObject arg2) => { };

		private void Awake()
		{
			ui_.Bind(GetComponent<Transform>());
		}

		protected override void OnDestroy()
		{
			// Only paths recorded after a successful load are released here.
			if (!string.IsNullOrEmpty(area_map_parefab_path_))
			{
				GetResourceManager().Unload(area_map_parefab_path_);
			}

			if (!string.IsNullOrEmpty(area_icon_locator_prefab_path_))
			{
				GetResourceManager().Unload(area_icon_locator_prefab_path_);
			}
		}

		/// <summary>
		/// ワールドデータをアンロード.
		/// </summary>
		public void Unload()
		{
			ui_.area_icon_list.ForEach((icon) =>
			{
				// Unload empties the pool; area_icon_origin is kept hidden, so a later Setup
				// builds the pool again from it.
				GameObject.DestroyObject(icon.gameObject);
			});
			ui_.area_icon_list.Clear();
			ui_.new_area_icon_list.Clear();
		}

		public override void Close()
		{
			base.Close();
			ui_.area_icon_root.gameObject.SetActive(false);

			// Closing each icon also removes its listeners and destroys any lobby instance it
			// created.
			ui_.area_icon_list.ForEach((area_icon) =>
			{
				area_icon.Close();
			});
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		/// <param name="world_data">ワールドデータ.</param>
		/// <param name="world_area_data_list">ワールドエリアデータリスト.</param>
		/// <param name="cleared_world_area_id_list">クリア済みワールド地域IDリスト.</param>
		/// <param name="newest_world_area_id_list">最新ワールド地域IDリスト.</param>
		/// <param name="lobby_world_area_id_list">ロビーワールド地域IDリスト.</param>
		public void Setup(
			WorldTable.WorldData world_data,
			List<WorldAreaTable.WorldAreaData> world_area_data_list,
			List<int> cleared_world_area_id_list,
			List<int> newest_world_area_id_list,
			List<int> lobby_world_area_id_list,
			System.Action complete_setup_action
		)
		{
			ui_.area_icon_root.gameObject.SetActive(true);

			// エリアアイコンを生成.
			{
				// The pool is built only when it is empty, that is, on the first Setup or after
				// Unload.
				if (ui_.area_icon_list.Count <= 0)
				{
					// The pool is built from the template, and the template is then hidden
					// so it is never shown.
					for (int i = 0; i < ICON_MAX; ++i)
					{
						CpAreaIconButtonItem area_icon = Instantiate(ui_.area_icon_origin);
						area_icon.gameObject.SetActive(true);

						area_icon.GetComponent<RectTransform>().SetParent(ui_.area_icon_root.transform, false);
						area_icon.Close();
						ui_.area_icon_list.Add(area_icon);
					}

					ui_.area_icon_origin.gameObject.SetActive(false);
				}

				// 表示をリセット.
				ui_.area_icon_list.ForEach((area_icon) =>
				{
					// Every icon is closed here, so icons that are not placed for this world stay
					// hidden.
					area_icon.Close();
				});

				// The faith icon stays hidden unless a VALOR area in the list turns it back on.
				ui_.faith_are_icon.gameObject.SetActive(false);
			}

			// アイコンの配置する場所
			CreateAreaIconLocator(world_data.LocatorPrefabName, () =>
			{
				// Counts placed icons only: VALOR areas and areas without a locator take no pool
				// slot.
				int area_icon_index = 0; //	アイコブジェクトに割り当てるIndex

				// アイコン生成.
				world_area_data_list.ForEach((area_data) =>
				{
					// 信仰ランキングエリアならこちらで確認する.
					if (area_data.CategoryType == EnumDefine.QUEST_AREA_CATEGORY_TYPE.VALOR)
					{
						ui_.faith_are_icon.gameObject.SetActive(true);
						ui_.faith_are_icon.SetUp(area_data, cleared_world_area_id_list.Contains(area_data.WorldAreaId), (selected_area_data) =>
						{
							// エリアをタップ.
							this.OnSelectedArea(selected_area_data, null);
						});
					}
					else
					{
						// Each area names its slot by number, so Locator 3 looks for a child
						// called "locator_3". With no locator layout loaded, every lookup gives
						// null and the area is skipped.
						Transform locator = (ui_.area_icon_locator != null) ? ui_.area_icon_locator.Find(string.Format("locator_{0}", area_data.Locator)) : null;

						if (locator != null)
						{
							bool is_cleared = cleared_world_area_id_list.Contains(area_data.WorldAreaId);
							bool is_newest = newest_world_area_id_list.Contains(area_data.WorldAreaId);
							bool is_lobby = lobby_world_area_id_list.Contains(area_data.WorldAreaId);
							CpAreaIconButtonItem area_icon = ui_.area_icon_list[area_icon_index++];

							area_icon.name = string.Format("area_icon_{0}", area_data.WorldAreaId);
							// Only the x and y of the locator's local position are used as the
							// icon's anchored position.
							area_icon.GetComponent<RectTransform>().anchoredPosition = new Vector2(locator.localPosition.x, locator.localPosition.y);
							area_icon.SetUp(this, area_data, is_cleared, is_newest, is_lobby, (data, target) =>
							{
								// エリアをタップ.
								this.OnSelectedArea(data, target);
							});
							area_icon.Open();
						}
					}
				});

				// エリアマップ.
				CreateAreaMap(world_data.PrefabName, complete_setup_action);
			});
		}

		/// <summary>
		/// 新しく解放されたエリアのアニメーションを準備する.
		/// </summary>
		/// <param name="new_open_area_list">New open area list.</param>
		public void ReadyNewAreaAnimation(List<WorldAreaTable.WorldAreaData> new_open_area_list)
		{
			// Cleared first so that only areas from this call are queued.
			ui_.new_area_icon_list.Clear();
			ui_.area_icon_list.ForEach((area_icon) =>
			{
				// 新規エリアのアニメーションがあるか.
				if (new_open_area_list.Find((world_area_data) => { return (world_area_data.WorldAreaId == area_icon.WorldAreaData.WorldAreaId); }) != null)
				{
					// An icon matches when its WorldAreaId appears in the given list; matching
					// icons are closed now and reopened by StartNewAreaAnimation.
					area_icon.Close();
					ui_.new_area_icon_list.Add(area_icon);
				}
			});
		}

		public void StartNewAreaAnimation()
		{
			ui_.new_area_icon_list.ForEach((area_icon) =>
			{
				// The icon is opened before its trigger is set, so the animation runs on an active
				// object.
				area_icon.Open();
				area_icon.StartNewAreaAnimation();
			});

			// Emptied so that a second call does not replay the same icons.
			ui_.new_area_icon_list.Clear();
		}

		/// <summary>
		/// 地域マップを新規生成.
		/// </summary>
		/// <param name="area_map_parefab_path">地域マップのパス.</param>
		private void CreateAreaMap(string area_map_parefab_path, System.Action callback)
		{
			// すでに存在するのと同じなら破棄しない.
			if (area_map_parefab_path_ == area_map_parefab_path)
			{
				// The requested map is already shown, so nothing is unloaded or reloaded and the
				// callback runs at once.
				callback();
				return;
			}

			// 破棄.
			if (!string.IsNullOrEmpty(area_map_parefab_path_))
			{
				// The old map's prefab is released and its instance destroyed before the new load
				// starts.
				GetResourceManager().Unload(area_map_parefab_path_);
			}

			if (ui_.area_map != null)
			{
				GameObject.Destroy(ui_.area_map.gameObject);
			}

			// 生成.
			GetResourceManager().LoadAsync<GameObject>(area_map_parefab_path, area_map_parefab_path, (resource, user_data) =>
			{
				// ロード中に変化があった場合には読み込まない.
				string loaded_area_map_parefab_path = (string)user_data;
				if (loaded_area_map_parefab_path != area_map_parefab_path)
				{
					GetResourceManager().Unload(loaded_area_map_parefab_path);
					return;
				}

				// ロード成功.
				area_map_parefab_path_ = loaded_area_map_parefab_path;

				// The path was recorded just above, only after a successful load, and the new
				// instance goes under area_map_attachpoint.
				ui_.area_map = Instantiate((GameObject)(resource)).GetComponent<RectTransform>();
				ui_.area_map.SetParent(ui_.area_map_attachpoint, false);

				callback();
			}, (uri, user_data) =>
			{
				// A failed load still calls back, so Setup's completion action runs; the earlier
				// map was already destroyed above.
				callback();
			});
		}

		/// <summary>
		/// アイコンロケーターを生成.
		/// </summary>
		/// <param name="locator_prefab_path">アイコンロケーターのパス.</param>
		private void CreateAreaIconLocator(string locator_prefab_path, System.Action callback)
		{
			// すでに存在するのと同じなら破棄しない.
			if (area_icon_locator_prefab_path_ == locator_prefab_path)
			{
				// The locator layout is the same as before, so it is reused as it is and icon
				// placement runs at once.
				callback();
				return;
			}

			// 破棄.
			if (!string.IsNullOrEmpty(area_icon_locator_prefab_path_))
			{
				GetResourceManager().Unload(area_icon_locator_prefab_path_);
			}

			if (ui_.area_icon_locator != null)
			{
				GameObject.Destroy(ui_.area_icon_locator.gameObject);
				ui_.area_icon_locator = null;
			}

			// 生成.
			GetResourceManager().LoadAsync<GameObject>(locator_prefab_path, locator_prefab_path, (resource, user_data) =>
			{
				// ロード中に変化があった場合には読み込まない.
				string loaded_area_map_parefab_path = (string)user_data;
				if (loaded_area_map_parefab_path != locator_prefab_path)
				{
					GetResourceManager().Unload(loaded_area_map_parefab_path);
					return;
				}

				// ロード成功.
				area_icon_locator_prefab_path_ = loaded_area_map_parefab_path;

				// The path is stored only on success, so a later call with the same path reuses
				// this layout.
				ui_.area_icon_locator = Instantiate((GameObject)(resource)).GetComponent<RectTransform>();
				ui_.area_icon_locator.transform.SetParent(this.transform, false);	// エリアアイコンロケーターはエリアマップに合わせて動くようにしない.

				callback();
			}, (uri, user_data) =>
			{
				// Failure still calls back; area_icon_locator was cleared above, so no pool icons
				// are placed.
				callback();
			});
		}
	}
}
