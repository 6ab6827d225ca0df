/*
 * Shows the current character's status across three flickable panels: basic, parameter and
 * attribute. Awake creates the panels, forwards the basic panel's OnSelectedMeripoHelp event to
 * the public action, and wires the flick selector and arrow buttons. Create loads the prefab under
 * a parent, and Setup computes the status and passive correction once and feeds both to the
 * panels. current_panel_index_ links the selector's index event to later Setup calls.
 */
using SELLEVIK.Chopin;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpCharacterStatusView : CpApplicationUIBase
	{
		public static string kPrefabPath = "UI/Common/StatusView/CharacterStatusView";

		public Action OnSelectedMeripoHelp = null;

		int current_panel_index_ = 0;

		private class Components : ITransformToClassBinder
		{
			public StatusViewBasic basic_panel;
			public StatusViewParameter parameter_panel;
			public StatusViewAttribute attribute_panel;

			public Transform flick_selector_locator;
			public FlickSelector flick_selector;

			public Button arrow_l_var;
			public Button arrow_r_var;
		}
		readonly Components ui_ = new Components();

		void Awake()
		{
			// flick_selector_locator and the arrows are read below with no other assignment, so
			// this binding must come first.
			UnityExtensionMethod.Bind(ui_, transform);

			ui_.basic_panel = StatusViewPanel.Create<StatusViewBasic>(gameObject, this);
			ui_.parameter_panel = StatusViewPanel.Create<StatusViewParameter>(gameObject, this);
			ui_.attribute_panel = StatusViewPanel.Create<StatusViewAttribute>(gameObject, this);

			// The null test runs on each event, so the handler can be set after Awake.
			ui_.basic_panel.OnSelectedMeripoHelp.Where(_ => OnSelectedMeripoHelp != null).Subscribe(_ =>
			{
				OnSelectedMeripoHelp();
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

		public static CpCharacterStatusView Create(GameObject parent, int sibling_index = -1)
		{
			var go = Instantiate(Resources.Load<GameObject>(kPrefabPath));
			go.transform.SetParent(parent.transform, false);
			if (sibling_index < 0)
			{
				go.transform.SetAsLastSibling();
			}
			else
			{
				go.transform.SetSiblingIndex(sibling_index);
			}
			return go.GetOrAddComponent<CpCharacterStatusView>();
		}

		public void Setup(CpUserInfo user_info)
		{
			var user_character = user_info.CurrentCharacter;
			// One status value is shared by all three panels, so their figures agree.
			var status = CpStatusCalculator.Instance.CalculateStatusDoubleParameter(user_character);
			ui_.basic_panel.Setup(user_character.MainJob, user_character.SubJob, status, user_info.UserMeritPoint.Value);

			CharacterStatusDouble passive_ability_status;
			// The passive correction comes back through the out parameter and is layered on the
			// same base status in the parameter and attribute panels.
			PassiveCorrectionValueCalculator.Calculate(user_info, user_character, out passive_ability_status);
			ui_.parameter_panel.Setup(status, passive_ability_status);

			ui_.attribute_panel.Setup(status, passive_ability_status);

			// Reopens at the panel the user last flicked to.
			ui_.flick_selector.Setup(
				new List<RectTransform>()
				{
					ui_.basic_panel.RectTransform, ui_.parameter_panel.RectTransform, ui_.attribute_panel.RectTransform,
				}
				, current_panel_index_);
		}
	}
}
