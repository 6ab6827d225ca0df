/*
 * Shows one quest condition row. SetUpData stores the condition type, writes its text and shows
 * either the diamond icon or the thumbnail image. Only type 1 turns on the counter text and keeps
 * max, so that later SetLoseCount calls can print the count over that max.
 */
using UnityEngine;
using UnityEngine.UI;


namespace SELLEVIK.Chopin
{
	public class CpFieldQuestInfoTermsItem : CpUIChangeSprite
  {
	  [SerializeField]
    [Tooltip("条件 ゲームオブジェクト")]
    private GameObject qd3901_01_2_var1;

    [SerializeField]
    [Tooltip("条件 菱型")]
    private GameObject qd3901_01_2_icon_li;

    [SerializeField]
    [Tooltip("条件 サムネ")]
    private Image qd3901_01_2_icon_mo_var;

    [SerializeField]
    [Tooltip("条件　文言")]
    private Text qd3901_01_2_txt_var;

		[SerializeField]
		[Tooltip("条件　現在数")]
		private Text qd3901_01_2_b_txt_var;

		/// <summary>
		/// Set only when the type is 1. SetLoseCount on any other row prints 0 as the denominator.
		/// For example, SetUpData(1, msg, false, 3) followed by SetLoseCount(2) shows 2/3.
		/// </summary>
		private int max_;

    /// <summary>
    /// Stays -1 until SetUpData runs.
    /// </summary>
    private int type_ = -1;


		public GameObject Icon
		{
			get { return qd3901_01_2_icon_mo_var.gameObject; }
		}

		public Text Text
		{
			get { return qd3901_01_2_txt_var; }
		}

    public int Type
    {
      get { return type_; }
    }

		public void SetLoseCount( int count )
		{
			qd3901_01_2_b_txt_var.text = string.Format( "敗北 {0}/{1}",count,max_);
		}

		public void SetUpData( int type , string msg , bool is_icon , int max )
    {
      type_ = type;

      qd3901_01_2_txt_var.text = msg;

      if ( is_icon )
      {
        qd3901_01_2_icon_li.SetActive(true);
        qd3901_01_2_icon_mo_var.gameObject.SetActive(false);
      }
      else
      {
        qd3901_01_2_icon_li.SetActive(false);
        qd3901_01_2_icon_mo_var.gameObject.SetActive(true);
      }

			// For any other type the counter object keeps whatever active state it already had.
			if( type_ == 1 )
			{
				max_ = max;
				qd3901_01_2_b_txt_var.gameObject.SetActive( true );
				qd3901_01_2_b_txt_var.text = string.Format( "敗北 0/{0}",max);
			}
    }
	}
}
