/*
 * A Unity component holding inspector-assigned references to a status label, three info panels and
 * three buttons. Each Show method deactivates the other two panels before activating its own, so
 * after any Show call only the chosen panel is active. SetPanelType lays out the bottom buttons.
 * The avatar type shows the invisible button and fits three buttons 150 wide; any other type hides
 * it and widens the detach and decision buttons to 200 each.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpEquipmentPanelSwithcer : MonoBehaviour
	{
		public enum PanelType
		{
			Equip = 0,
			Avator,
			Auxiliry,
		}
		private PanelType mCurrentPanelType = PanelType.Equip;

		[SerializeField]
		private Text text_cell_param_info_ = null;

		[SerializeField]
		private GameObject parameter_panel_ = null;
		public GameObject ParameterPanel {
			get{ return parameter_panel_; }
		}
		[SerializeField]
		private GameObject attribute_panel_ = null;
		public GameObject AttributePanel {
			get{ return attribute_panel_; }
		}
		[SerializeField]
		private GameObject ability_panel_ = null;
		public GameObject AbilityPanel {
			get{ return ability_panel_; }
		}
		[SerializeField]
		private RectTransform transform_attribute_panel_a_ = null;
		public RectTransform TransformAttributePanelA
        {
			get{ return transform_attribute_panel_a_; }
		}
		[SerializeField]
		private RectTransform transform_attribute_panel_b_ = null;
		public RectTransform TransformAttributePanelB
        {
			get{ return transform_attribute_panel_b_; }
		}
		[SerializeField]
		private Button button_decision_ = null;
		public Button ButtonDecision
        {
			get{ return button_decision_; }
		}
		[SerializeField]
		private Button button_detach_ = null;
		public Button ButtonDetach
        {
			get{ return button_detach_; }
		}
		[SerializeField]
		private Button button_invisible_ = null;
		public Button ButtonInvisible
        {
			get{ return button_invisible_; }
		}

		/// <summary>
		/// Replaces the label text with the given state string.
		/// </summary>
		public void ChangeCellParameterState( string state )
		{
			text_cell_param_info_.text = state;
		}

		public void ShowParameterPanel()
        {
			attribute_panel_.SetActive( false );
			ability_panel_.SetActive( false );
			parameter_panel_.SetActive( true );
		}

		public void ShowAttributePanel()
        {
			parameter_panel_.SetActive( false );
			ability_panel_.SetActive( false );
			attribute_panel_.SetActive( true );
		}

		public void ShowAbilityPanel()
        {
			parameter_panel_.SetActive( false );
			attribute_panel_.SetActive( false );
			ability_panel_.SetActive( true );
		}

		/// <summary>
		/// In avatar mode the x positions are -125, 27 and 178, about 151 apart, which fits the
		/// 150-wide buttons. In other modes detach and decision sit at -105 and 108, 213 apart, for
		/// 200-wide buttons. In both layouts y stays at -34 and the height stays at 74.
		/// </summary>
		public void SetPanelType( PanelType _type )
		{
			mCurrentPanelType = _type;
			if(mCurrentPanelType == PanelType.Avator) {
				ButtonInvisible.gameObject.SetActive( true );
				RectTransform detach_rect_transform = ButtonDetach.GetComponent<RectTransform>();
				detach_rect_transform.anchoredPosition = new Vector2( -125, -34 );
				detach_rect_transform.sizeDelta = new Vector2( 150, 74 );
				RectTransform invisible_rect_transform = ButtonInvisible.GetComponent<RectTransform>();
				invisible_rect_transform.anchoredPosition = new Vector2( 27, -34 );
				invisible_rect_transform.sizeDelta = new Vector2( 150, 74 );
				RectTransform decision_rect_transform = ButtonDecision.GetComponent<RectTransform>();
				decision_rect_transform.anchoredPosition = new Vector2( 178, -34 );
				decision_rect_transform.sizeDelta = new Vector2( 150, 74 );
			} else {
				// Hiding the invisible button frees its space, so the two remaining buttons are
				// widened and moved apart to fill it.
				ButtonInvisible.gameObject.SetActive( false );
				RectTransform detach_rect_transform = ButtonDetach.GetComponent<RectTransform>();
				detach_rect_transform.anchoredPosition = new Vector2( -105, -34 );
				detach_rect_transform.sizeDelta = new Vector2( 200, 74 );
				RectTransform decision_rect_transform = ButtonDecision.GetComponent<RectTransform>();
				decision_rect_transform.anchoredPosition = new Vector2( 108, -34 );
				decision_rect_transform.sizeDelta = new Vector2( 200, 74 );
			}
		}
	}
}
