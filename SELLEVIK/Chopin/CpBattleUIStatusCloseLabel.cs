/*
 * Shows a label of ailment icons near a battle character, fed from a queue of ids. Add queues an
 * id and opens the label if it is hidden. Open clears the icons and fires the "play" trigger, and
 * SetUp moves queued ids into free icon slots. FinishCallBack hides the label when the queue is
 * empty; otherwise it clears the icons and replays the label so the remaining ids can be shown in
 * the next round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	public class CpBattleUIStatusCloseLabel : CpBattleUIBase {
		/// <summary>
		/// Ids waiting for a free icon slot, always taken from the front.
		/// </summary>
		private List<int> request_id_ = new List<int>();
        [SerializeField]
		private List<Image> icon_list_;
        [SerializeField]
		private Animator animator_;
		private CpBattleSpriteManager sp_manager_;
		public CpBattleSpriteManager SpriteManager {
			set { this.sp_manager_ = value; }
		}
		/// <summary>
		/// Null slots are skipped. Every other slot is emptied and hidden, which makes it free
		/// again for SetUpIcon.
		/// </summary>
		public override void Reset() {
			for (int i = 0; i < this.icon_list_.Count; ++i) {
				if(this.icon_list_[i] == null) {
					continue;
				}
				this.icon_list_[i].overrideSprite = null;
				this.icon_list_[i].gameObject.SetActive(false);
			}
		}
		public void Add(int stid) {
			this.request_id_.Add(stid);
			if(this.gameObject.activeSelf == false) {
				this.Open();
			}
		}
		private bool SetUpIcon() {
			if(this.sp_manager_ == null) {
				return false;
			}
			if(this.request_id_.Count == 0) {
				return false;
			}
			var sp = this.sp_manager_.GetAilmentIconSprite(this.request_id_[0]);
			// A slot counts as free while its object is inactive. If every slot is in use, the
			// method returns before RemoveAt, so the id stays queued for a later round.
			var image = this.icon_list_.Find(x => !x.gameObject.activeSelf);
			if(image == null) {
				return false;
			}
			image.overrideSprite = sp;
			image.gameObject.SetActive(true);
			this.request_id_.RemoveAt(0);
            return true;
		}
		public void SetUIPosition(CpBattleCharaAccessor target) {
			var model = target.GetModelControl();
			var model_root = model.GetModelObject();
			// Falls back to the model root when the Effect2 locator is not found under the model.
			var effect = CpUtility.FindTransform(model_root.transform,CpBattleCharaModelControl.GetLocator(CpBattleCharaModelControl.Locator.Effect2));
			if(effect == null) {
				effect = model_root.transform;
			}
			// Converts the world position into a position local to this label's parent rect, so it
			// can be assigned to localPosition directly.
			var effect_to_ui_screen_position = this.Parent.CalcUIScreenPosition(effect.position,this.transform.parent.GetComponent<RectTransform>());
			var ui_root = this.GetComponent<RectTransform>();
			if(ui_root != null) {
				ui_root.localPosition = effect_to_ui_screen_position;
			}
		}
		/// <summary>
		/// Fills slots until the queue empties, no slot is free, or there is no sprite manager.
		/// </summary>
		public void SetUp() {
			while(this.SetUpIcon());
		}
		/// <summary>
		/// Called when the play animation ends.
		/// </summary>
		public void FinishCallBack() {
			if(this.request_id_.Count <= 0) {
				this.gameObject.SetActive(false);
				return;
			}
			this.Reset();
			this.animator_.SetTrigger("play");
		}
		public override void Open() {
			this.Reset();
			this.gameObject.SetActive(true);
			this.animator_.SetTrigger("play");
		}
	}
}
