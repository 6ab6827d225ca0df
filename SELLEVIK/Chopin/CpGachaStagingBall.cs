/*
 * Shows exactly one of the gold, silver or bronze ball objects to match a result's ball type; any
 * other type leaves all three hidden.
 */
using UnityEngine;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	public class CpGachaStagingBall : ICpUIBase
	{
		[SerializeField]
		private GameObject gold;
		[SerializeField]
		private GameObject silver;
		[SerializeField]
		private GameObject bronze;


		public void SetUp(CpGachaResultInfo res_info)
		{
			// All three are hidden first, so a reused ball never keeps a previous result's colour.
			gold.SetActive(false);
			silver.SetActive(false);
			bronze.SetActive(false);

			if(res_info.BallType == CpGachaResultInfo.EFFECT_BALL_TYPE.BRONZE)
			{
				bronze.SetActive(true);
			}
			else if(res_info.BallType == CpGachaResultInfo.EFFECT_BALL_TYPE.SILVER)
			{
				silver.SetActive(true);
			}
			else if(res_info.BallType == CpGachaResultInfo.EFFECT_BALL_TYPE.GOLD)
			{
				gold.SetActive(true);
			}
		}

	}
}
