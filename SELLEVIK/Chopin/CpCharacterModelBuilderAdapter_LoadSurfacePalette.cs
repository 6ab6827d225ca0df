/*
 * Colours the body surface: looks up the avatar's surface palette id in the tribe surface table.
 * If a row is found, its main and sub colours, scaled from 0-255 to 0-1, are passed to
 * SetSurfaceColor.
 */
namespace SELLEVIK.Chopin
{
public partial class CpCharacterModelBuilderAdapter_LoadSurfacePalette : CpCharacterModelBuilderAdapter_LoadPalette
{
	// --------------------------------------------------
	// ■Public/Protectedメソッド

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="builder"></param>
	public CpCharacterModelBuilderAdapter_LoadSurfacePalette(CpCharacterModelBuilder builder) : base(builder)
	{
		
	}
	/// <summary>The avatar's surface colours.</summary>
	public static bool GetPaletteInfo(CpAvatarInfo avatar_info, ref UnityEngine.Color main_color, ref UnityEngine.Color sub_color)
	{
		return GetPaletteInfo(avatar_info.SurfacePalette, ref main_color, ref sub_color);
	}

	/// <summary>
	/// Executes this instance.
	/// </summary>
	public override void Execute(object user_data, ICpCharacterModelBuilderAdapterListener listener)
	{
		UnityEngine.Color main_color = UnityEngine.Color.white;
		UnityEngine.Color sub_color = UnityEngine.Color.white;

		// This completes synchronously, so the listener is called before Execute returns. A
		// missing row gives OnFailed and leaves the surface colour untouched.
		if(GetPaletteInfo(Builder.BuildingInformation.AvatarInfo, ref main_color, ref sub_color)) {
			Builder.SetSurfaceColor(main_color, sub_color);

			if(null != listener) {
				listener.OnComplete_CharacterModelBuilderAdapter(user_data);
			}
		} else {
			if(null != listener) {
				listener.OnFailed_CharacterModelBuilderAdapter(user_data);
			}
		}
	}
}

}
