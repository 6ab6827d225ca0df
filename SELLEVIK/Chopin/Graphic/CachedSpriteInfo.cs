using System;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Graphic
{
	/// <summary>
	/// スプライトキャッシュ情報
	/// </summary>
	internal sealed class CachedSpriteInfo
	{
		/// <summary>
		/// キャッシュしているスプライトの参照
		/// </summary>
		private WeakReference sprite_reference_;

		/// <summary>
		/// 初期化
		/// </summary>
		public CachedSpriteInfo()
		{
			// 参照を登録
			sprite_reference_ = new WeakReference( null );
		}

		/// <summary>
		/// スプライトキャッシュを取得・設定
		/// </summary>
		/// <value>The cached sprite.</value>
		public Sprite CachedSprite
		{
			// The weak reference lets the sprite be collected; the getter returns null once it is.
			get { return (Sprite)sprite_reference_.Target; }
			set{ sprite_reference_.Target = value; }
		}
	}
}
