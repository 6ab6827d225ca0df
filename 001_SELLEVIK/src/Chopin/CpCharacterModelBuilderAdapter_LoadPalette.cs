using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
/// <summary>
/// Shared base for the eye, hair and surface palette adapters; each one overrides Execute.
/// </summary>
public class CpCharacterModelBuilderAdapter_LoadPalette : CpCharacterModelBuilderAdapter
{
	// --------------------------------------------------
	// ■Public/Protectedメソッド

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="builder"></param>
	public CpCharacterModelBuilderAdapter_LoadPalette(CpModelBuilder builder) : base(builder)
	{

	}
}

}
