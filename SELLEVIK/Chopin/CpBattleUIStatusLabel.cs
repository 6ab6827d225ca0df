/*
 * A pop-up status label that shows its text as an up or a down variant, then hides itself when the
 * animation on layer 0 reaches its end. Open fills both variants with the text, shows only one of
 * them and the regist marker, places the label and activates it. Close deactivates the label,
 * resets its transform, reparents it under Root and raises OnFinishAnimation with itself so an
 * owner can take it back. Reset drops the listeners first, so closing that way notifies no one.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
namespace SELLEVIK.Chopin {
	public class CpBattleUIStatusLabel : MonoBehaviour {
        private Transform root_;
        /// <summary>
        /// Setting Root moves the label under it at once. Close reparents the label there again
        /// after each use.
        /// </summary>
        public Transform Root {
            set {
                this.root_ = value;
                var rect = this.gameObject.GetComponent<RectTransform>();
                if(rect != null) {
                    rect.SetParent(this.root_);
                }
            }
		}
	    public event Action<CpBattleUIStatusLabel> OnFinishAnimation;
        [SerializeField]
		private Animator animator_;
        [SerializeField]
		private Text down_text_;
        [SerializeField]
		private GameObject down_object_;
        [SerializeField]
		private Text up_text_;
        [SerializeField]
		private GameObject up_object_;
        [SerializeField]
		private GameObject regist_object_;
        private bool status_up_ = true;
        public bool StatusUp {
			set { this.status_up_ = value; }
		}
		private void OnDestroy() {
			this.OnFinishAnimation = null;
        }
		private void Update() {
			// A normalizedTime of 1 or more means the current state has played through once. Close
			// deactivates the object, so this check stops after the first time it passes.
			if(this.animator_.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
                this.Close();
            }
        }
		public void Open(string text,Vector3 position,bool regist) {
			// StatusUp defaults to true, so the up variant shows unless the owner sets it
			// otherwise.
			bool is_up = (this.status_up_ == true);
			if(this.up_text_ != null && this.up_object_ != null) {
				this.up_text_.text = text;
				this.up_object_.SetActive(is_up);
			}
			if(this.down_text_ != null && this.down_object_ != null) {
				this.down_text_.text = text;
				this.down_object_.SetActive(!is_up);
			}
			if(this.regist_object_ != null) {
				this.regist_object_.SetActive(regist);
			}
			this.transform.localPosition = position;
			this.transform.localRotation = Quaternion.identity;
			this.transform.localScale = Vector3.one;
			this.gameObject.SetActive(true);
		}
		public void Reset() {
			this.OnFinishAnimation = null;
			this.Close();
		}
		public void Close() {
			this.gameObject.SetActive(false);
			this.transform.localPosition = Vector3.zero;
			this.transform.localRotation = Quaternion.identity;
			this.transform.localScale = Vector3.one;
			this.transform.SetParent(this.root_);
			if(this.OnFinishAnimation != null) {
				this.OnFinishAnimation(this);
			}
		}
	}
}
