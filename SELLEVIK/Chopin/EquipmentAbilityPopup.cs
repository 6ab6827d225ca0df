/*
 * Builds a popup that shows ten command ability slots and ten passive ability icons for the
 * current character, cloned in Awake from template children found by name. Setup must run after
 * Awake: it stores the fsm, wires each command cell's drag thumbnail and drop handler, then fills
 * the slots from the character's ability container, loading icon materials asynchronously with
 * this popup as the listener. StartSorting toggles an edit mode, do_sorting_, that every click
 * handler checks: while it is on, cells shake and accept drag and drop, and a drop swaps two
 * command slots through ReplacementSlot. Clicks and long taps on cells reach OnClickEvent and
 * OnLongTapEvent only outside edit mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class EquipmentAbilityPopup : CpApplicationPopupUIBase, ICpResourceEventListener
	{
		/// <summary>
		/// Command entries whose SlotId is at or above this value are filtered out before display,
		/// both in Setup and in ReplacementSlot.
		/// </summary>
		public const int ignore_slot_id = 100;
		/// <summary>
		/// Part of the slot number sprite index in SetupCommand: cell 0 with an available command
		/// count of 2 gives "tximg_bc_num4" (0+1+1+2).
		/// </summary>
		const int default_command_count = 1;
		/// <summary>
		/// Number of command cells and passive cells created in Awake; SetupCommand and
		/// SetupPassive index these lists by list position, so a longer ability list would run past
		/// them.
		/// </summary>
		const int max = 10;

		Transform ability_cell_base_;
		Button sort_button_;
		Button multiple_command_button_;
		Button multiple_passive_button_;
		Button menu_button_;
		/// <summary>
		/// Holds the Image of every child named "Guard"; these are enabled only during edit mode,
		/// where a tap on them ends it.
		/// </summary>
		List<Image> guard_collision_ = new List<Image>();

		/// <summary>
		/// Groups the components added to one cloned command cell; is_set_data_ records whether the
		/// slot holds an ability and decides whether its drag is usable.
		/// </summary>
		class Cell
		{
			public Cell(AbilityButton button, DropComponent drop, DragComponent drag, ShakeComponent shake)
			{
				button_ = button;
				drop_ = drop;
				drag_ = drag;
				shake_ = shake;
			}

			public AbilityButton button_;
			public DropComponent drop_;
			public DragComponent drag_;
			public ShakeComponent shake_;
			public bool is_set_data_;
		}

		bool do_sorting_;
		ScrollRect scrollrect_;
		Transform mask_;
		Text text_sort_;
		CpSceneBaseWithTitlePanelFsm fsm_;
		Transform ability_p_cell_base_;
		List<Cell> cells;
		List<Image> passive_cells;

		public System.Action<int, bool> OnClickEvent {get;set;}
		public System.Action<int, bool> OnLongTapEvent {get;set;}

		/// <summary>
		/// Walks all descendants depth first; for each named reference a later match overwrites an
		/// earlier one, while every "Guard" match is registered.
		/// </summary>
		void Traverse(Transform t)
		{
			foreach (Transform child in t)
			{
				switch (child.name)
				{
					case "ability_c_cell":
						ability_cell_base_ = child;
						break;
					case "btn_sort":
						sort_button_ = child.GetComponent<Button>();
						break;
					case "btn_eqs_c":
						multiple_command_button_ = child.GetComponent<Button>();
						break;
					case "btn_eqs_p":
						multiple_passive_button_ = child.GetComponent<Button>();
						break;
					case "eq_btn_change":
						menu_button_ = child.GetComponent<Button>();
						break;
					case "scrollview":
						scrollrect_ = child.GetComponent<ScrollRect>();
						break;
					case "edit_bg":
						mask_ = child;
						break;
					case "text_sort":
						text_sort_ = child.GetComponent<Text>();
						break;
					case "ability_p_cell":
						ability_p_cell_base_ = child;
						break;
					case "Guard":
						SetGuardCollision(child);
						break;
				}
				Traverse(child);
			}
		}

		void Awake()
		{
			// The hierarchy is walked only if the command template has not been found yet.
			if (ability_cell_base_ == null)
			{
				Traverse(transform);
			}

			var prefab = Resources.Load("UI/QuestBattle/CommandWindow/AbilityButton");

			cells = new List<Cell>(max);
			passive_cells = new List<Image>(max);

			for (var i = 0; i < max; i++)
			{
				var t = UnityEngine.Object.Instantiate(ability_cell_base_);
				t.SetParent(ability_cell_base_.parent);
				t.gameObject.SetActive(true);
				var drop_component = t.gameObject.AddComponent<DropComponent>();
				var drag_component = t.gameObject.AddComponent<DragComponent>();
				var shake_component = t.gameObject.AddComponent<ShakeComponent>();
				// Drag and drop stay off until StartSorting turns edit mode on.
				drag_component.enabled = false;
				drop_component.enabled = false;

				// The drop index is one-based, like the slot passed to OnLongTapEvent, whereas
				// click ids are zero-based.
				drop_component.Index = i+1;

				var abilitychild = UnityEngine.Object.Instantiate(prefab) as GameObject;
				var cell_rect = abilitychild.GetComponent<RectTransform>();
				abilitychild.transform.SetParent(t);
				cell_rect.anchorMax = new Vector2(0.5f, 0.5f);
				cell_rect.anchorMin = new Vector2(0.5f, 0.5f);
				abilitychild.transform.localPosition = Vector3.zero;

				// Drag and drop share one thumbnail Image, the icon inside the instantiated
				// ability button, which Setup and OnResourceLoadSuccess write to.
				abilitychild.transform.TryFind("bc_typeB1_1_icon_root_/ItemIcon/item_image_var", icon => icon.TryGetComponent<Image>(c => drag_component.thumbnail_ = drop_component.thumbnail_ = c));

				var index = i;
				AddButtonEvent(t.GetComponent<Button>(), index, true);

				// With the battle button scripts disabled, the added AbilityButton drives the
				// display through SetParamater and SetNumberImage.
				abilitychild.GetComponent<CpBattleButtonUI>().enabled = false;
				abilitychild.GetComponent<CpBattleAbilityButton>().enabled = false;

				var cell = new Cell(abilitychild.AddComponent<AbilityButton>(), drop_component, drag_component, shake_component);
				cells.Add(cell);

				var longtap_handler = t.gameObject.AddComponent<CpApplicationUIBase.LongPressHandler>();
				SetupLongTap(longtap_handler, i, true);
			}

			// The passive template is hidden so that only its clones appear.
			ability_p_cell_base_.gameObject.SetActive(false);

			for (var i = 0; i < max; i++)
			{
				var t = UnityEngine.Object.Instantiate(ability_p_cell_base_);
				t.SetParent(ability_p_cell_base_.parent);
				t.gameObject.SetActive(true);
				// An entry is added only if the icon child and its Image exist, so passive_cells
				// lines up with the clones only when every clone has one.
				t.transform.TryFind("ability_p_icon_var", icon => icon.TryGetComponent<Image>(c => passive_cells.Add(c)));
				var index = i;
				AddButtonEvent(t.GetComponent<Button>(), index, false);
				var longtap_handler = t.gameObject.AddComponent<CpApplicationUIBase.LongPressHandler>();
				SetupLongTap(longtap_handler, i, false);
			}

			// Moving the edit backdrop to the last sibling position draws it above the cloned
			// cells.
			mask_.SetAsLastSibling();

			sort_button_.onClick.RemoveAllListeners();
			sort_button_.onClick.AddListener(() => {
				fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				StartSorting();
			});

			// Outside edit mode these two buttons report id -1 with the command or passive flag;
			// inside edit mode they end it.
			multiple_command_button_.onClick.RemoveAllListeners();
			multiple_command_button_.onClick.AddListener(()=>
				{
					if (!do_sorting_)
					{
						OnClickEvent(-1, true);
					}else{
						StartSorting();
					}
				});
			multiple_passive_button_.onClick.RemoveAllListeners();
			multiple_passive_button_.onClick.AddListener(()=>
				{
					if (!do_sorting_)
					{
						OnClickEvent(-1, false);
					}else{
						StartSorting();
					}
				});
		}

		void AddButtonEvent(Button button, int id, bool is_command)
		{
			button.onClick.RemoveAllListeners();
			// In edit mode a command cell click does nothing, leaving it to drag and drop, while a
			// passive cell click plays the tap sound and ends edit mode.
			button.onClick.AddListener(()=>
				{
					if (!do_sorting_)
					{
						if(OnClickEvent != null){OnClickEvent(id, is_command);}
					}else{
						if(is_command)
						{
							return;
						}
						fsm_.PlaySE(CpSoundEnum.kTapSoundId);
						StartSorting();
					}
				});
		}

		void SetGuardCollision(Transform t)
		{
			// The guard image starts disabled, so it does not catch taps until edit mode enables
			// it.
			var button = t.GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(()=>
				{
					if (do_sorting_)
					{
						fsm_.PlaySE(CpSoundEnum.kTapSoundId);
						StartSorting();
					}
				});
			var img = t.GetComponent<Image>();
			img.enabled = false;
			guard_collision_.Add(img);
		}

		public void SetMenuButtonEvent(Action callback)
		{
			// Before the tutorial is finished the menu button keeps its current listeners and the
			// callback is not attached.
			if(!fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
			{
				return;
			}

			menu_button_.onClick.RemoveAllListeners();
			menu_button_.onClick.AddListener(()=>
				{
					callback();
				});
		}

		void SetupLongTap(CpApplicationUIBase.LongPressHandler longtap_handler, int slot_index, bool is_command)
		{
			longtap_handler.SetUp(
				game=>
				{
					// The slot is passed one-based; long taps during edit mode are ignored.
					if(!do_sorting_ && OnLongTapEvent != null){OnLongTapEvent(1 + slot_index, is_command);}
				},
				CpDefine.LongTapThreshold);
		}

		/// <summary>
		/// Swaps the ability ids of two command slots in the character's container, redraws all
		/// command cells, then refreshes drag usability so a cell left empty cannot be dragged.
		/// </summary>
		public void ReplacementSlot(int slot_a, int slot_b)
		{
			var container = fsm_.GetGameMain().UserInfo.CurrentCharacter.AbilityContainer;
			
			ulong ability_id_a = 0;
			ulong ability_id_b = 0;
			container.TryGetCommandUserAbilityId(slot_a,out ability_id_a);
			container.TryGetCommandUserAbilityId(slot_b,out ability_id_b);

			container.SetCommandAbility(slot_a ,ability_id_b);
			container.SetCommandAbility(slot_b ,ability_id_a);

			SetupCommand(container.CommandList.FindAll(e=>{return e.SlotId < ignore_slot_id;}));

			foreach (var cell in cells)
			{
				cell.drag_.Use = cell.is_set_data_ ? true : false;
			}
		}

		/// <summary>
		/// Depends on Awake having filled cells, and on the fsm for sprites, canvas and user data.
		/// </summary>
		public void Setup(CpSceneBaseWithTitlePanelFsm fsm)
		{
			fsm_ = fsm;
			foreach (var cell in cells)
			{
				cell.drag_.thumbnail_.sprite = fsm_.GetSpriteManager().GetSprite("ability_c_bg");
				cell.drag_.AddCanvas = fsm_.AddForeGroundCanvas;
				cell.drop_.OnDropEvent = ReplacementSlot;
			}
			SetupCommand(fsm_.GetGameMain().UserInfo.CurrentCharacter.AbilityContainer.CommandList.FindAll(e=>{return e.SlotId < ignore_slot_id;}));
			SetupPassive(fsm_.GetGameMain().UserInfo.CurrentCharacter.AbilityContainer.PassiveList);

			// During the tutorial scrolling is off and the sort and multiple buttons lose their
			// listeners, so edit mode cannot be entered through them.
			if(!fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
			{
				scrollrect_.enabled = false;
				sort_button_.onClick.RemoveAllListeners();
				multiple_command_button_.onClick.RemoveAllListeners();
				multiple_passive_button_.onClick.RemoveAllListeners();
			}
		}

		void SetupCommand(List<Chopin.CharacterAbilityInfo> ability_list)
		{
			// Entry i fills cell i, so the order of the filtered list decides where each ability
			// appears.
			for (var i = 0; i < ability_list.Count; i++)
			{
				if (ability_list[i].UserAbilityId > 0)
				{
					cells[i].is_set_data_ = true;
					var ability = fsm_.GetGameMain().UserInfo.AbilityContainer.GetAbility(ability_list[i].UserAbilityId);
					// The thumbnail path is turned into a material path; the load completes later
					// in OnResourceLoadSuccess with the cell as user data.
					var path = ability.AbilityData.ThumbPath.Replace("AssetBundleS", "AssetBundle").Replace(".png", ".mat");
					if (!string.IsNullOrEmpty(path))
					{
						fsm_.GetResourceManager().LoadAsync<Material>(path, cells[i], this);
					}
					cells[i].button_.SetParamater(ability, i, false);
				}else{
					cells[i].is_set_data_ = false;
					// An empty slot gets its thumbnail cleared and a null ability, and is marked
					// so it cannot be dragged.
					cells[i].drag_.thumbnail_.ChangeImage((Material)null);
					cells[i].button_.SetParamater(null, i, false);
				}
				// The number sprite is offset by the default count plus the main job's available
				// command count, so these slots are numbered after those commands.
				cells[i].button_.SetNumberImage(GetSpriteManager().GetSprite("tximg_bc_num"+(i+1+default_command_count+fsm_.GetGameMain().UserInfo.CurrentCharacter.MainJob.AvailableCommandCount())));
			}
		}

		void SetupPassive(List<Chopin.CharacterAbilityInfo> ability_list)
		{
			for (var i = 0; i < ability_list.Count; i++)
			{
				if (ability_list[i].UserAbilityId > 0)
				{
					var ability = fsm_.GetGameMain().UserInfo.AbilityContainer.GetAbility(ability_list[i].UserAbilityId);
					var data = ability.AbilityData;
					var path = data.ThumbPath.Replace("AssetBundleS", "AssetBundle").Replace(".png", ".mat");
					if (!string.IsNullOrEmpty(path))
					{
						fsm_.GetResourceManager().LoadAsync<Material>(path, passive_cells[i], this);
					}
				}else{
					// Empty passive slots are hidden; a loaded icon is shown again in
					// OnResourceLoadSuccess.
					passive_cells[i].ChangeImage((Material)null);
					passive_cells[i].gameObject.SetActive(false);
				}
			}
		}

		void SetSortButtonMessage(bool is_sort)
		{
			// True gives the idle label shown outside edit mode, false the label shown while
			// editing.
			text_sort_.text = is_sort ? "並び編集" : "編集中";
		}

		void StartSorting()
		{
			// The popup-wide settings below sit inside the per-cell loop, so they are applied once
			// per cell with the same value.
			do_sorting_ = !do_sorting_;

			foreach (var cell in cells)
			{
				if (do_sorting_)
				{
					cell.shake_.StartShake(50f);
					// Only cells holding an ability can be dragged.
					cell.drag_.Use = cell.is_set_data_ ? true : false;
					cell.drag_.enabled = true;
					cell.drop_.enabled = true;
					scrollrect_.enabled = false;
					mask_.gameObject.SetActive(true);
					SetSortButtonMessage(false);
					foreach (var g in guard_collision_){g.enabled = true;}
				}else{
					cell.shake_.StopShake();
					cell.drag_.enabled = false;
					cell.drop_.enabled = false;
					scrollrect_.enabled = true;
					mask_.gameObject.SetActive(false);
					SetSortButtonMessage(true);
					foreach (var g in guard_collision_){g.enabled = false;}
				}
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public override void OpenAnimation(System.Action complete_open)
		{
			base.gameObject.GetComponent<Transform>().SetAsLastSibling();
			base.OpenAnimation(complete_open);
		}

		public void OnResourceLoadSuccess(object resource, object user_data)
		{
			// The user data tells the two load kinds apart: an Image is a passive icon, anything
			// else is treated as a command Cell.
			var image = user_data as Image;
			if (image != null)
			{
				image.ChangeImage((Material)resource);
				image.gameObject.SetActive(true);
			}else{
				var cell = user_data as Cell;
				cell.drag_.thumbnail_.ChangeImage((Material)resource);
				cell.drop_.thumbnail_.ChangeImage((Material)resource);
				// The drop component keeps the material now applied to its thumbnail.
				cell.drop_.now_material_ = cell.drop_.thumbnail_.material;
			}
		}

		/// <summary>
		/// A failed load leaves the current image as it is.
		/// </summary>
		public void OnResourceLoadFailed(string uri, object user_data)
		{
		}


	}

}
