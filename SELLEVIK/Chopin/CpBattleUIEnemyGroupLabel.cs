/*
 * Enemy group label: Open shows it and picks the normal or HNM animation through the Animator's
 * hnm bool, the plain Open passing false, and Reset hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpBattleUIEnemyGroupLabel:CpBattleUIBase {
		public override void Open() {
			Open(false);
		}

		/// <summary>
		/// オープン
		/// </summary>
		public void Open(bool on) {
			gameObject.SetActive(true);
			//アニメーション切り替え HNMアニメーションにするかどうか
			Animator self_animator = base.gameObject.GetComponent<Animator>();
			if(self_animator != null) {
				self_animator.SetBool("hnm", on);
			}
		}

		public override void Reset() {
			gameObject.SetActive(false);
		}
	}
}
