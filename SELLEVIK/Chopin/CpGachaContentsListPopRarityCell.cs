/*
 * Fills one row of the gacha contents list with a rarity label and its rate to three decimals, so
 * a rate of 1.5 shows " 1.500 %".
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpGachaContentsListPopRarityCell : CpApplicationUIBase
	{
		[SerializeField]
		private Text rarity_name;

		[SerializeField]
		private Text rarity_rate;

		private void Start ()
		{

		}

		public void Setup(EnumDefine.RARITY rarity, float rate)
		{
			rarity_name.text = "レアリティ" + rarity.ToString();
			rarity_rate.text = " " + string.Format("{0:0.000}", rate) + " %";
		}

		private void OnDestroy ()
		{
			
		}
	}
}
