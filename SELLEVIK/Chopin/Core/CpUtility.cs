using UnityEngine;

namespace SELLEVIK.Chopin.Core
{
	//! 便利なUtility
	public static class CpUtility
	{
		//* 定数 *//
		//=================================================
		//! インチがどう考えても25.4だから
		private const float
		kMilliMeterPerInch = 25.4f;
		//=================================================


		//* Transformを探す *//
		public static Transform FindTransform(this Transform parent, string name)
		{
			//*
			//* 親チェック
			//*
			if (parent.name == name)
			{
				// Depth-first pre-order search: the parent itself is tested first, then the first
				// match in child order wins; null if none.
				return parent;
			}

			//*
			//* 子Transformを探す
			//*
			var child_count = parent.childCount;
			for(var i = 0; i < child_count; ++i)
			{
				var result = FindTransform(parent.GetChild(i), name);
				if (result != null)
				{
					return result;
				}
			}

			//*
			//* 探し終わって見つからないので、リターン
			//*
			return null;
		}


        /// 
		/// ピクセル数からミリメートルへ変換
        /// 
		public static float ConvertVecto3ToMilliMeter(float pixel)
		{
			//*
			//* Screen.dpi がゼロだと DIV0 が発生するので、ターゲットマシンの解像度設定する
			//*
			if (0.0f < Screen.dpi)
			{
				//* ピクセル数   * (対角ミリメートル / 対角ピクセル数);
				return kMilliMeterPerInch * pixel / Screen.dpi;
			}
			else
			{
				//* 1920x1080 drawable region is 7.4inches.
				//* pixel_count / dpi
				return kMilliMeterPerInch * pixel / 240.0f;
			}
		}


		//* byte array から hex 文字列への変換 *//
		public static string BytesToHexString(byte[] bytes, bool is_bigchar)
		{
			//* バイト配列が空だったら、null をリターン
			if (bytes == null)
			{
				// Null input gives null, while an empty array gives an empty string.
				return null;
			}

			//*
			//* 変換した結果を格納するクラス
			//*
			var result = new System.Text.StringBuilder(128);

			//*
			//* format の設定
			//*
			string format = is_bigchar ? "{0:X2}" : "{0:x2}";

			//*
			//* hex の文字列に変換
			//*
			for (int i = 0; i < bytes.Length; ++i)
			{
				// Two digits per byte, zero-padded: {0x0A, 0xFF} gives "0AFF", or "0aff" when
				// is_bigchar is false.
				result.AppendFormat(format, bytes[i]);
			}

			//*
			//* 変換した文字列をリターン
			//*
			return result.ToString();
		}


        /// 
		/// ビットフラグがオンかどうかチェック
        /// 
		public static bool CheckBitFlag(int flags, int bit_mask)
		{
			// True when the two values share at least one set bit.
			return (flags & bit_mask) > 0;
		}
	}
}
