/*
 * Dialog frame base that lays itself out from its serialized size, padding and title on Awake, and
 * offers empty back-button hooks for subclasses to override.
 */
using SELLEVIK.Chopin;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <logic args="WindowFrame" />
	public class CpDialogBase : MonoBehaviour
	{
		[SerializeField]
		protected Image spr_bg_;
		[SerializeField]
		protected Image spr_title_bg_;
		[SerializeField]
		protected Text text_title_;
		[SerializeField]
		protected Image spr_back_;
	
		[SerializeField]
		protected Vector2 size_ = Vector2.zero;
		public Vector2 DialogSize { get { return size_; } set { size_ = value; } }
		[SerializeField]
		protected Vector2 padding_ = Vector2.zero;
		[SerializeField]
		protected Vector2 contents_area_ = Vector2.zero;
		public Vector2 ContentsArea { get { return contents_area_; } }
		[SerializeField]
		protected string titile_ = string.Empty;
		public string Title { get { return titile_; } set { titile_ = value; } }

		public virtual void OnBackDown(){}
		public virtual void OnBackUp(){}
		public virtual void OnBackClicked(){}
		public virtual void OnBackReleased(){}

		#region Monobehavior

		void Awake()
		{
			UpdateLayout();
		}

		/// <summary>
		/// Does nothing when either dimension is below 1, keeping the serialized contents area.
		/// Otherwise it moves the back button's parent to the bottom edge, keeping its z. The
		/// contents area becomes the size minus padding on both sides horizontally but only once
		/// vertically: 400x300 with padding 20x30 gives 360x270.
		/// </summary>
		public virtual void UpdateLayout()
		{
			if(size_.x < 1.0f || size_.y < 1.0f)
			{
				return;
			}
			contents_area_ = size_;

			if (null != spr_back_)
			{
				Vector3 v = Vector3.zero;
				v.y = size_.y * -0.5f;
				v.z = spr_back_.transform.parent.localPosition.z;

				spr_back_.transform.parent.localPosition = v;
			}

			if (null != text_title_ && !string.IsNullOrEmpty(titile_))
			{
				text_title_.text = titile_;
			}

			contents_area_.x -= padding_.x * 2;
			contents_area_.y -= padding_.y;
		}

		#endregion
	}
}
