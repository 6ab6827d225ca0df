/*
 * Shows one world area as a clickable icon on the area map. Create loads the area's prefab
 * asynchronously through the owner's resource manager and instantiates it under the given parent.
 * It sets the icon's sibling order, owner and area data, and only then hands the icon to the
 * callback. Awake hides the name, clear and new markers and disables the button, so an icon stays
 * inert until SetUp shows the name, picks a marker, adds or removes the newest badge and wires the
 * click to the selection action. OnDestroy unloads the prefab by the same name Create used.
 */
using SELLEVIK.Chopin.Graphic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class QuestDimensionAreaIcon : ICpUIBase
	{
		/// <summary>
		/// Resources path of the badge that SetUp instantiates for the newest area.
		/// </summary>
		public static string kNewestIconPrefabPath = "UI/QuestSelect/NewestIcon";

		private readonly Components ui_ = new Components();

		/// <summary>
		/// Assigned in Awake only when the prefab root carries an Animator.
		/// </summary>
		private Animator new_area_animation_ = null;

		private CpApplicationUIBase owner_ = null;

		public WorldAreaTable.WorldAreaData WorldAreaData { get; private set; }

		private void Awake()
		{
			this.ui_.Bind(base.transform);
			base.transform.TryGetComponent<Animator>(delegate (Animator animator)
			{
				this.new_area_animation_ = animator;
			});
			this.ui_.area_name.gameObject.SetActive(false);
			this.ui_.clear_icon.gameObject.SetActive(false);
			this.ui_.new_icon.gameObject.SetActive(false);
			this.SetEnableButton(false);
		}

		private void OnDestroy()
		{
			this.owner_.GetResourceManager().Unload(this.WorldAreaData.PrefabName);
		}

		public override void Open()
		{
			base.gameObject.SetActive(true);
			base.Open();
		}

		public override void Close()
		{
			base.gameObject.SetActive(false);
			base.Close();
		}

		/// <summary>
		/// A sibling_index below zero appends the icon after its siblings, while zero or more
		/// inserts it at that index, so 0 puts it first. The failure callback is empty, so
		/// complete_callback is not called when the load fails.
		/// </summary>
		public static void Create(CpApplicationUIBase owner, GameObject parent, WorldAreaTable.WorldAreaData world_area_data, Action<QuestDimensionAreaIcon> complete_callback, int sibling_index = -1)
		{
			owner.GetResourceManager().LoadAsync<GameObject>(world_area_data.PrefabName, null, delegate (object resource, object user_data)
			{
				RectTransform rect_transform = UnityEngine.Object.Instantiate<GameObject>((GameObject)resource).GetComponent<RectTransform>();
				rect_transform.SetParent(parent.transform, false);
				QuestDimensionAreaIcon area_icon = rect_transform.GetComponent<QuestDimensionAreaIcon>();
				if (sibling_index < 0)
				{
					area_icon.transform.SetAsLastSibling();
				}
				else
				{
					area_icon.transform.SetSiblingIndex(sibling_index);
				}
				area_icon.owner_ = owner;
				area_icon.WorldAreaData = world_area_data;
				complete_callback(area_icon);
			}, delegate (string uri, object user_data)
			{
			});
		}

		public void SetUp(bool is_cleared, bool is_newest, Action<WorldAreaTable.WorldAreaData> selected_area_action)
		{
			this.ui_.area_name.gameObject.SetActive(true);
			this.ui_.area_name_text.text = this.WorldAreaData.AreaName;
			this.ui_.clear_icon.gameObject.SetActive(is_cleared);
			// The new marker is the inverse of the clear marker, so exactly one of the two is
			// visible.
			this.ui_.new_icon.gameObject.SetActive(!is_cleared);
			// The badge is created at most once per icon and parented under it. A later call with
			// is_newest false destroys it.
			if (is_newest && this.ui_.newest_icon == null)
			{
				this.ui_.newest_icon = UnityEngine.Object.Instantiate<RectTransform>(UnityEngine.Resources.Load<RectTransform>(kNewestIconPrefabPath));
				this.ui_.newest_icon.SetParent(base.transform, false);
			}
			else if (!is_newest && null != this.ui_.newest_icon)
			{
				UnityEngine.Object.Destroy(this.ui_.newest_icon.gameObject);
			}
			this.SetEnableButton(true);
			// Clearing listeners first keeps repeated SetUp calls from stacking click handlers.
			this.ui_.area_icon_btn.onClick.RemoveAllListeners();
			this.ui_.area_icon_btn.onClick.AddListener(delegate
			{
				selected_area_action(this.WorldAreaData);
			});
		}

		/// <summary>
		/// Both flags are switched together, so the button can neither receive clicks nor show an
		/// interactable state while disabled.
		/// </summary>
		public void SetEnableButton(bool is_enable)
		{
			this.ui_.area_icon_btn.enabled = is_enable;
			this.ui_.area_icon_btn.interactable = is_enable;
		}

		public void StartNewAreaAnimation()
		{
			this.new_area_animation_.SetTrigger("open");
		}

		/// <summary>
		/// Bound to the icon's child objects in Awake. newest_icon is also assigned by SetUp when
		/// the badge is created.
		/// </summary>
		private class Components : ITransformToClassBinder
		{
			public Button area_icon_btn;

			public Transform area_name;

			public Text area_name_text;

			public Transform clear_icon;

			public Transform new_icon;

			public RectTransform newest_icon;
		}
	}
}
