/*
 * One treasure box on the victory screen: it shows an item icon, count, element, new marker and
 * rarity, and plays an animator state on request. It raises OnComplete once that state stops
 * playing. StartAnime sets the trigger and arms the check that Update runs. When IsAnime reports
 * the state is no longer current, or no longer short of its end if it does not loop, subscribers
 * are called once and then cleared. Each StartAnime therefore needs fresh subscriptions.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
namespace SELLEVIK.Chopin {
	public class CpBattleUIWinResultItem : MonoBehaviour {
        [SerializeField]
		private Animator animator_;
        [SerializeField]
		private GameObject new_;
        [SerializeField]
		private CpItemIcon icon_;
        [SerializeField]
		private Image treasure_box_;
	    public event Action OnComplete;
		private bool check_anime_finish_;
		private string state_ = string.Empty;
		private int start_frame_ = -1;
		public void StartAnime(string state) {
			if(this.animator_ != null) {
				this.animator_.SetTrigger(state);
			}
			state_ = state;
			start_frame_ = Time.frameCount;
			// From the next frame Update polls the animator each frame until the state is no longer
			// playing.
			this.check_anime_finish_ = true;
		}
		/// <summary>
		/// Clears the check without firing OnComplete, restores the box tint and empties the icon
		/// and its text. Subscribers are left in place.
		/// </summary>
		public void Reset() {
			this.check_anime_finish_ = false;
			this.treasure_box_.color = Color.white;
			if(this.icon_ != null) {
				this.icon_.Reset();
				this.icon_.SetFreeText(string.Empty);
			}
		}
		/// <summary>
		/// True while layer 0's current state has not yet reached the end of its first play.
		/// </summary>
		public bool IsAnimate() {
			if(this.animator_ == null) {
				return false;
			}
			if(this.animator_.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// True when layer 0 is currently in state_, or when there is no animator.
		/// </summary>
		private bool IsAnimeFinish() {
			if(this.animator_ == null) {
				return true;
			}
			return this.animator_.GetCurrentAnimatorStateInfo(0).IsName(this.state_);
		}
		/// <summary>
		/// During a transition it matches the transition's user name rather than a state name.
		/// </summary>
		public bool IsAnimeState(string name,int layerid) {
			if(this.animator_ == null) {
				return false;
			}
			if (this.animator_.IsInTransition (layerid) == false) {
				return this.animator_.GetCurrentAnimatorStateInfo(layerid).IsName(name);
			} else {
				return this.animator_.GetAnimatorTransitionInfo(layerid).IsUserName(name);
			}
		}
		/// <summary>
		/// True while name is the current state and is either looping or short of normalizedTime 1;
		/// during a transition it matches the transition's user name. A looping state therefore
		/// never reaches completion in Update.
		/// </summary>
		public bool IsAnime(string name,int layerid) {
            if (this.animator_ == null) {
                return false;
            }
			if (this.animator_.IsInTransition (layerid) == false) {
				var info = this.animator_.GetCurrentAnimatorStateInfo(layerid);
			    if(info.IsName(name) == false) {
                    return false;
                }
				if(info.loop) {
					return true;
				}
                var finished = info.normalizedTime < 1.0f;
                return finished;
            } else {
                return this.animator_.GetAnimatorTransitionInfo(layerid).IsUserName(name);
            }
		}
		public void Update() {
			if(this.check_anime_finish_ == false) {
				return;
			}
			if(Time.frameCount == this.start_frame_) {
				return;
			}
			if(this.IsAnime(state_,0) == false) {
				if(this.OnComplete != null) {
					this.OnComplete();
                    this.OnComplete = null;
                }
				this.check_anime_finish_ = false;
			}
		}
		public void SetItemSprite(EnumDefine.ASSET_CATEGORY item_type,int item_id) {
			if(this.icon_ != null) {
				this.icon_.SetItemImage(item_type,item_id,null);
			}
		}
		public void SetAttributeSprite(EnumDefine.Element attr) {
			if(this.icon_ != null) {
				this.icon_.SetElement(attr);
			}
		}
		public void SetTreasureBoxSprite(Sprite sp) {
            if(this.treasure_box_ != null) {
				this.treasure_box_.sprite = sp;
            }
		}
		/// <summary>
		/// Equipment shows its count with the multiple unit icon, while other categories pass their
		/// own category to pick the unit.
		/// </summary>
		public void SetNum(EnumDefine.ASSET_CATEGORY item_type,int num) {
			if(this.icon_ == null) {
				return;
			}
			if(item_type != EnumDefine.ASSET_CATEGORY.EQUIP) {
				this.icon_.SetFreeText(string.Format("{0}",num),item_type,false);
			} else {
				this.icon_.SetFreeText(string.Format("{0}",num),CpItemIcon.TEXT_UNIT_ICON.MULTIPLE,false);
            }
		}
		public void ShowNew(bool flg) {
            if(this.new_ != null) {
				this.new_.gameObject.SetActive(flg);
			}
		}
		public void SetRarity(int rarity) {
            if(this.animator_ != null) {
				this.animator_.SetInteger("Rarity",rarity);
			}
		}
	}
}
