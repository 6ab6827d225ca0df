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

	/// <summary>
	/// The main and sub colour of a row of the tribe surface (palette) table, channels 0-255;
	/// false, colours untouched, when no row has that id.
	/// </summary>
	protected static bool GetPaletteInfo(int surface_id, ref UnityEngine.Color main_color, ref UnityEngine.Color sub_color)
	{
		var data = TribeTableAccessor.TribeSurfaceTable.GetAllData.Find(d => d.SurfaceId == surface_id);
		if(null == data) {
			return false;
		}
		main_color = new UnityEngine.Color(data.MainR / 255f, data.MainG / 255f, data.MainB / 255f);
		sub_color = new UnityEngine.Color(data.SubR / 255f, data.SubG / 255f, data.SubB / 255f);
		return true;
	}
}

}
