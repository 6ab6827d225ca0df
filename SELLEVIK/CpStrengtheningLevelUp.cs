/*
 * A level-up decoration with no logic of its own. Its animation comes from the base class, and
 * SetUp does nothing.
 */
using UnityEngine;

namespace SELLEVIK {
	namespace Chopin {
		
		/// <summary>
		/// 強化画面のレベルUpを表現する装飾
		/// </summary>
		public class CpStrengtheningLevelUp : CpApplicationAnimatorUIBase {

			public void SetUp(  ){}

			protected override void OnDestroy()
			{
				base.OnDestroy ();
			}
		}
	}
}
