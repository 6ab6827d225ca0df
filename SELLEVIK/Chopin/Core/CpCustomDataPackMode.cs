/*
 * Explicit values 0 through 4 fix each mode's underlying integer.
 */
using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin.Core
{
	//pack/unpackの出力・入力モードを管理する列挙型。
	public enum CpCustomDataPackMode
	{
		Raw = 0,
		Array = 1,
		Map = 2,
		Older = 3,
		UnpackBaseClass = 4,
	}
}
