/*
 * Compares a character's status and equipment before and after a change on three flickable panels:
 * equipment, parameter and attribute. Awake builds the panels, forwards the equipment panel's
 * detail event to OnSelectedEquipmentDetail, and wires the flick selector and arrows. Create
 * instantiates the prefab under a parent, and Setup passes each panel the before/after pair it
 * needs. current_panel_index_ carries the user's panel across Setup calls.
 */
using SELLEVIK.Chopin;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class EquipmentStatusView : CpApplicationUIBase
	{
		public static string kPrefabPath = "UI/Common/StatusView/EquipmentStatusView";

		public Action<CpEquipmentStatusInfo> OnSelectedEquipmentDetail = null;

		int current_panel_index_ = 0;

		private class Components : ITransformToClassBinder
		{
			public StatusViewEquipment equipment_panel;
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
			// This must precede any use of flick_selector_locator and the arrow buttons, which get
			// no other assignment here.
			UnityExtensionMethod.Bind(ui_, transform);

			ui_.equipment_panel = StatusViewPanel.Create<StatusViewEquipment>(gameObject, this);
			ui_.parameter_panel = StatusViewPanel.Create<StatusViewParameter>(gameObject, this);
			ui_.attribute_panel = StatusViewPanel.Create<StatusViewAttribute>(gameObject, this);

			// Details are forwarded only while a handler is assigned, and that is tested at event
			// time.
			ui_.equipment_panel.OnSelectedEquipmentDetail.Where(_ => OnSelectedEquipmentDetail != null).Subscribe(equip_status_info =>
			{
				OnSelectedEquipmentDetail(equip_status_info);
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

		public static EquipmentStatusView Create(GameObject parent, int sibling_index = -1)
		{
			var go = Instantiate(Resources.Load<GameObject>(kPrefabPath));
			go.transform.SetParent(parent.transform, false);
			// A negative sibling_index, such as the default -1, appends the view last; any other
			// value is used as the exact position.
			if (sibling_index < 0)
			{
				go.transform.SetAsLastSibling();
			}
			else
			{
				go.transform.SetSiblingIndex(sibling_index);
			}
			return go.GetOrAddComponent<EquipmentStatusView>();
		}

		public void Setup(CharacterStatusDouble status, CpEquipmentStatusInfo equipment_status, CharacterStatusDouble after_status, CpEquipmentStatusInfo after_equipment_status, CharacterStatusDouble passive_status)
		{
			ui_.equipment_panel.Setup(status, equipment_status, after_status, after_equipment_status);
			// The same passive_status is given for both sides, so the comparison shows only the
			// change from status to after_status.
			ui_.parameter_panel.Setup(status, passive_status, after_status, passive_status); // parameter画面はスキルのステータスも含んでいるため
			// Unlike the parameter panel, the attribute panel gets a single passive_status after
			// the two base statuses.
			ui_.attribute_panel.Setup(status, after_status, passive_status);

			ui_.flick_selector.Setup(
				new List<RectTransform>()
				{
					ui_.equipment_panel.RectTransform,
					ui_.parameter_panel.RectTransform,
					ui_.attribute_panel.RectTransform,
				}
				, current_panel_index_);
		}
	}
}
