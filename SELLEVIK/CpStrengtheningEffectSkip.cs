/*
 * Provides a full-area touch button that skips the strengthening effect. SetUp connects the button
 * to OnDownEvent, which raises OnClickEvent. Open and Close only activate or deactivate the
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK
{
	namespace Chopin
	{
		/// <summary>
		/// 強化演出のスキップUI
		/// </summary>
		public class CpStrengtheningEffectSkip : Graphic.ICpUIBase
		{

			// -------------------------------------------------- //
			// Events
			public event System.Action OnClickEvent;

			// -------------------------------------------------- //
			// SerializeField
			[SerializeField, Tooltip("TIPS_STRING")] Button touch_area_var;

			// -------------------------------------------------- //
			// Setup
			public void SetUp(  )
			{
				// Removing first keeps a single listener when SetUp runs more than once.
				touch_area_var.onClick.RemoveListener(OnDownEvent);
				touch_area_var.onClick.AddListener(OnDownEvent);
			}
			// -------------------------------------------------- //
			// Event
			void OnDownEvent()
			{

				if( OnClickEvent != null ) OnClickEvent();
				
			}
			// -------------------------------------------------- //
			// Animation
			public override void Open()
			{
				gameObject.SetActive( true );
			}

			public override void Close()
			{
				gameObject.SetActive( false );
			}

			// -------------------------------------------------- //
			// Destroy
			void OnDestroy()
			{
				// Detaches the listener so the button holds no reference to this object once it is
				// destroyed.
				touch_area_var.onClick.RemoveListener(OnDownEvent);
			}
		}
	}
}
