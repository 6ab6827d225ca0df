/*
 * Toggle that raises OnSelectEvent with itself on select and OnClickToggleEvent with the pointer
 * data on click. Both run before the base Toggle handling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
	public class CpOmakaseToggle : Toggle
	{
		public event System.Action<CpOmakaseToggle> OnSelectEvent;
		public event System.Action<PointerEventData> OnClickToggleEvent;

		public override void OnSelect(BaseEventData data) 
		{
			if(OnSelectEvent != null)
			{
				OnSelectEvent(this);
			}
			base.OnSelect(data);
		}

		public override void OnPointerClick(PointerEventData data) 
		{
			if(OnClickToggleEvent != null) 
			{
				OnClickToggleEvent(data);
			}
			base.OnPointerClick(data);
		}
	}
}
