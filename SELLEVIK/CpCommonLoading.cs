/*
 * Full-screen loading overlay. Awake hides the overlay and every state text, and Start places one
 * instance of the loading prefab under its locator. Show moves the overlay in front of its
 * siblings, tints the background black with an alpha chosen by base type, and activates exactly
 * one state text. Hide resets the text choice and deactivates the overlay.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace SELLEVIK {
	namespace Chopin {
		/// <summary>
		///	Cp common Loading.
		/// </summary>
		public class CpCommonLoading : SELLEVIK.Chopin.Graphic.ICpUIBase {
			/// <summary>
			/// Looked up on the first Show and reused on later calls.
			/// </summary>
			private RectTransform rect_transform_;

			/// <summary>
			/// Chooses the background alpha in Show; None gets no case and keeps alpha 0, like
			/// Transparent.
			/// </summary>
			public enum CpBaseType {
				None,
				Transparent,
				Translucent,
				Opaque
			}
			
			/// <summary>
			/// The type of the state text.
			/// </summary>
			public enum CpStateTextType {
				/// <summary>
				/// None maps to a null entry, so choosing it turns every state text off.
				/// </summary>
				None,
				Loading,
				Communicating
			}

			private CpBaseType base_type_;
			/// <summary>
			/// ローディングの透明度
			/// </summary>
			public CpBaseType BaseType
			{
				get { return base_type_; }
			}

			[SerializeField]
			private GameObject loading_m_prefab_;

			/// <summary>
			/// ローディングチョコボ表示場所
			/// </summary>
			[SerializeField]
			[Tooltip("ローディングチョコボ表示場所")]
			private RectTransform loading_m_locator = null;

			/// <summary>
			/// 背景
			/// </summary>
			[SerializeField]
			[Tooltip("背景")]
			private Image base_ = null;

			/// <summary>
			/// Loadingテキスト
			/// </summary>
			[SerializeField]
			[Tooltip("Loadingテキスト")]
			private Text loading_text_ = null;

			/// <summary>
			/// 通信中テキスト
			/// </summary>
			[SerializeField]
			[Tooltip("通信中テキスト")]
			private Text communicating_text_ = null;

			/// <summary>
			/// Maps each text state to its label so ChangeStateText can switch them with one loop.
			/// </summary>
			private Dictionary<CpStateTextType, Text> state_text_dic_;

			/// <summary>
			/// Deactivates itself right away, so the overlay stays hidden until Show is called.
			/// </summary>
			void Awake() {
				
				gameObject.SetActive(false);

				// テキスト状態のDictionaryを設定する
				state_text_dic_ = new Dictionary<CpStateTextType, Text>()
				{
					{ CpStateTextType.None, null },
					{ CpStateTextType.Loading, loading_text_ },
					{ CpStateTextType.Communicating, communicating_text_ }
				};

				// 非表示系テキストを非アクティブにする
				foreach (KeyValuePair<CpStateTextType, Text> pair in state_text_dic_) {
					if (pair.Value != null) {
						pair.Value.gameObject.SetActive(false);
					}
				}
			}

			void Start() {
				// Instantiates the prefab once per component, with worldPositionStays false so it
				// uses the locator's local layout.
				var bm = GameObject.Instantiate<GameObject>(loading_m_prefab_);
				bm.GetComponent<Transform>().SetParent(loading_m_locator, false);
			}

			/// <summary>
			/// ロードを開始する
			/// </summary>
			public void Show(CpBaseType base_type = CpBaseType.Transparent, CpStateTextType text_type = CpStateTextType.Loading) {
				if(rect_transform_ == null) {
					rect_transform_ = GetComponent<RectTransform>();
				}
				// Makes the overlay the last sibling so it draws over the other UI under the same
				// parent.
				rect_transform_.SetAsLastSibling();
				base_type_ = base_type;

				gameObject.SetActive(true);

				// Transparent gives 0, Translucent 0.5 and Opaque 1.
				float alpha = 0.0f;
				switch(base_type_) {
				case CpBaseType.Transparent:
					alpha = 0.0f;		//透明
					break;
				case CpBaseType.Translucent:
					alpha = 0.5f;		//半透明
					break;
				case CpBaseType.Opaque:
					alpha = 1.0f;		//不透明
					break;
				}
				base_.color = new Color(0.0f, 0.0f, 0.0f, alpha);

				ChangeStateText(text_type);
			}

			/// <summary>
			/// ロードを終了する
			/// </summary>
			public void Hide() {
				// Leaves the Loading text selected on the hidden overlay; the next Show still
				// applies its own text type.
				ChangeStateText(CpStateTextType.Loading);

				gameObject.SetActive(false);
			}

			/// <summary>
			/// 表示されるStateTextを変更します
			/// </summary>
			public void ChangeStateText(CpStateTextType text_type) {

				// テキストのGameObjectをアクティブ/非アクティブ
				foreach (KeyValuePair<CpStateTextType, Text> pair in state_text_dic_) {
					// Skips the null entry for None and any label that isn't assigned.
					if (pair.Value == null) {
						continue;
					}

					// The matching label is shown and every other label is hidden.
					if (pair.Key == text_type) {
						pair.Value.gameObject.SetActive(true);
					}
					else {
						pair.Value.gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
