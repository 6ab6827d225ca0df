/*
 * Listens to the CpBattleButtonUI on the same object and, when it is pressed, writes the text for
 * text_id_ into a Text found through the binding made in Awake. Awake registers the listener and
 * OnDestroy removes it; every other button event is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	[RequireComponent(typeof(CpBattleButtonUI))]
	public class CpBattleUIWinResultBonusInfo : MonoBehaviour, CpBattleButtonUI.IButtonUIEventListener {
		private CpBattleButtonUI button_;
		/// <summary>
		/// Holder passed to Bind in Awake. OnPress reads its tx field.
		/// </summary>
		private Component ui_ = new Component();
        [SerializeField]
		private TextTablePeer.KEY text_id_ = TextTablePeer.KEY.ASSET_NAME_40000;
		public void Awake() {
			this.button_ = this.gameObject.GetComponent<CpBattleButtonUI>();
			if(this.button_ != null) {
				this.button_.AddListener(this);
			}
			UnityExtensionMethod.Bind(this.ui_,this.transform);
		}
		public void OnDestroy() {
			if(this.button_ != null) {
				this.button_.RemoveListener(this);
			}
		}
		public void OnPress(CpBattleButtonUI button) {
			this.ui_.tx.text = TextTablePeer.GetText(this.text_id_);
		}
		public void OnPressing(CpBattleButtonUI button) {
        }
		public void OnLongTap(CpBattleButtonUI button) {
		}
		public void OnUp(CpBattleButtonUI button) {
		}
		public void OnClick(CpBattleButtonUI button) {
		}
		public void OnCancel(CpBattleButtonUI button) {
		}
		private class Component : ITransformToClassBinder {
			public Text tx;
        }
    }
}
