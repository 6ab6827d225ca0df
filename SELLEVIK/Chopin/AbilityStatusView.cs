/*
 * Builds an ability status screen from a prefab and lets the user flick between its panels. Awake
 * creates the three panels, forwards the basic panel's ability-detail event to
 * OnSelectedAbilityDetail, and wires the flick selector and arrow buttons. Create instantiates and
 * parents the prefab, and one of the two Setup overloads then fills the panels and hands the
 * visible panel list to the selector. current_panel_index_ is shared between the selector's index
 * event and Setup, so the chosen panel survives repeated Setup calls.
 */
using SELLEVIK.Chopin;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class AbilityStatusView : CpApplicationUIBase
	{
		public static string kPrefabPath = "UI/Common/StatusView/AbilityStatusView";

		public Action<AbilityInfo> OnSelectedAbilityDetail = null;

		/// <summary>
		/// Index of the panel the flick selector last reported; it is passed back into each Setup
		/// so a refresh reopens the same panel.
		/// </summary>
		int current_panel_index_ = 0;

		private class Components : ITransformToClassBinder
		{
			public StatusViewAbilityBasic ability_basic_panel;
			public StatusViewAbilityStatus ability_status_panel;
			public StatusViewParameter parameter_panel;

			public Transform flick_selector_locator;
			public FlickSelector flick_selector;

			public Button arrow_l_var;
			public Button arrow_r_var;
		}
		readonly Components ui_ = new Components();

		void Awake()
		{
			// flick_selector_locator and the two arrow buttons get no other assignment here, so
			// this binding step has to run before they are read below.
			UnityExtensionMethod.Bind(ui_, transform);

			ui_.ability_basic_panel = StatusViewPanel.Create<StatusViewAbilityBasic>(gameObject, this);
			ui_.ability_status_panel = StatusViewPanel.Create<StatusViewAbilityStatus>(gameObject, this);
			ui_.parameter_panel = StatusViewPanel.Create<StatusViewParameter>(gameObject, this);

			// Stays hidden until the four-status Setup overload shows it.
			ui_.parameter_panel.gameObject.SetActive(false);

			// The null check runs on each event, so a handler assigned after Awake still receives
			// details.
			ui_.ability_basic_panel.OnSelectedAbilityDetail.Where(_ => OnSelectedAbilityDetail != null).Subscribe(ablity_info =>
			{
				OnSelectedAbilityDetail(ablity_info);
			})
			.AddTo(gameObject);


			ui_.flick_selector = FlickSelector.Create(ui_.flick_selector_locator.gameObject);
			ui_.flick_selector.OnChangeIndex.Subscribe(index =>
			{
				current_panel_index_ = index;
			})
			.AddTo(gameObject);

			ui_.arrow_l_var.OnClickAsObservable().Subscribe(_ =>
			{
				ui_.flick_selector.PrevIndex();
			});
			ui_.arrow_r_var.OnClickAsObservable().Subscribe(_ =>
			{
				ui_.flick_selector.NextIndex();
			});
		}

		public static AbilityStatusView Create(GameObject parent, int sibling_index = -1)
		{
			var go = Instantiate(Resources.Load<GameObject>(kPrefabPath));
			go.transform.SetParent(parent.transform, false);
			// A negative index, such as the default -1, puts the view after its siblings; any
			// other value is used as the exact position.
			if (sibling_index < 0)
			{
				go.transform.SetAsLastSibling();
			}
			else
			{
				go.transform.SetSiblingIndex(sibling_index);
			}
			return go.GetOrAddComponent<AbilityStatusView>();
		}

		public void Setup(AbilityInfo ablity_info, CharacterStatusDouble status, CharacterStatusDouble passive_status, CharacterStatusDouble after_passive_status)
		{
			ui_.ability_basic_panel.Setup(ablity_info);
			ui_.ability_status_panel.Setup(ablity_info);
			ui_.parameter_panel.gameObject.SetActive(true);
			// The same status is given as both the before and after base values, so only the
			// passive part differs between the two sides.
			ui_.parameter_panel.Setup(status, passive_status, status, after_passive_status);

			ui_.flick_selector.Setup(
				new List<RectTransform>()
				{
					ui_.ability_basic_panel.RectTransform,
					ui_.ability_status_panel.RectTransform,
					ui_.parameter_panel.RectTransform,
				}
				, current_panel_index_);
		}

		public void Setup(AbilityInfo ablity_info)
		{
			ui_.ability_basic_panel.Setup(ablity_info);
			ui_.ability_status_panel.Setup(ablity_info);
			ui_.parameter_panel.gameObject.SetActive(false);

			// Only two panels are listed, matching the parameter panel being hidden above.
			ui_.flick_selector.Setup(
				new List<RectTransform>()
				{
					ui_.ability_basic_panel.RectTransform,
					ui_.ability_status_panel.RectTransform,
				}
				, current_panel_index_);
		}
	}
}
