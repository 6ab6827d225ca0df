/*
 * Applies the hair palette: the avatar's hair palette id selects a row of the tribe surface table.
 * That row's 0-255 channels become the builder's main and sub hair colours, and the listener is
 * told at once whether the row was found.
 */
namespace SELLEVIK.Chopin
{
public partial class CpCharacterModelBuilderAdapter_LoadHairPalette : CpCharacterModelBuilderAdapter_LoadPalette
{
	// --------------------------------------------------
	// ■Public/Protectedメソッド

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="builder"></param>
	public CpCharacterModelBuilderAdapter_LoadHairPalette(CpCharacterModelBuilder builder) : base(builder)
	{

	}
	/// <summary>The avatar's hair colours.</summary>
	public static bool GetPaletteInfo(CpAvatarInfo avatar_info, ref UnityEngine.Color main_color, ref UnityEngine.Color sub_color)
	{
		return GetPaletteInfo(avatar_info.HairPalette, ref main_color, ref sub_color);
	}

	public override void Execute(object user_data, ICpCharacterModelBuilderAdapterListener listener)
	{
		UnityEngine.Color main_color = UnityEngine.Color.white;
		UnityEngine.Color sub_color = UnityEngine.Color.white;

		// For example, a channel of 128 becomes 128/255, about 0.502. A missing row leaves the
		// hair colour as it was.
		if(GetPaletteInfo(Builder.BuildingInformation.AvatarInfo, ref main_color, ref sub_color)) {
			this.Builder.SetHairColor(main_color, sub_color);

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
