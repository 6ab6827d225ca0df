/*
 * Holds inspector-assigned lists of images and texts. It reads a reference alpha from the first
 * image, or from the first text when there are no images, and writes an alpha to every image.
 * Texts are only read, never written.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SELLEVIK.Chopin.Core;


namespace SELLEVIK.Chopin
{
	public class CpUIPartsAction : MonoBehaviour
	{
		[SerializeField] protected List<Image> list_spr_;
		[SerializeField] protected List<Text> list_text_;

		/// <summary>
		/// 初期化します。
		/// </summary>
		private void Awake()
		{
		}

		// 動作に使用されるアルファ値を取得する
		public float GetBaseAlpha()
		{
			if( list_spr_ != null	&&
				0 < list_spr_.Count	)
			{
				return list_spr_[ 0 ].color.a;
			}

			if( list_text_ != null	&&
				0 < list_text_.Count )
			{
				return list_text_[ 0 ].color.a;
			}

			// When both lists are unassigned or empty, the part reports fully opaque (1) as its
			// base alpha.
			return 1f;
		}

		/// <summary>
		/// アルファ値を更新する
		/// </summary>
		public void AlphaUpdate( float alpha )
		{
			var num = list_spr_.Count;
			for( int i = 0; i < num; i += 1 )
			{
				var color = list_spr_[ i ].color;
				color.a = alpha;
				list_spr_[ i ].color = color;
			}
		}
	}
}
