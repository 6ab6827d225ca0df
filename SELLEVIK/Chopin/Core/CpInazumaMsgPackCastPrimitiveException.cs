using System;

namespace SELLEVIK.Chopin.Core
{
	//! プリミティブ型にキャストできなかった場合のエラー
	internal class CpInazumaMsgPackCastPrimitiveException :
		Exception
	{
		//! コンストラクタ
		public CpInazumaMsgPackCastPrimitiveException(string message, Exception innerException) :
			base(message, innerException)
		{	//==Do Nothing==//
		}
	}
}
