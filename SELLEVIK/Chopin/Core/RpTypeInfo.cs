using System.Collections.Generic;


namespace SELLEVIK.Chopin.Core
{
	//! 型情報
	public class RpTypeInfo :
		Dictionary<uint, RpFieldInfo>
	{	//==Do Nothing==//
	}
}
