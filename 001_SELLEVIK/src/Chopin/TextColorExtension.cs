using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>The text colours the screens use (EnumDefine.TEXT_COLOR_TYPE), by the colour's name.</summary>
	public static class TextColorExtension
	{
		static readonly Dictionary<string, Color> colors = new Dictionary<string, Color>
		{
			{ "Default", new Color( 1f, 0.92f, 0.6f ) },
			{ "DEFAULT", new Color( 1f, 0.92f, 0.6f ) },
			{ "CRM_YELLOW", new Color( 1f, 0.92f, 0.6f ) },
			{ "Error", Color.red },
			{ "DEEP_RED", new Color( 0.8f, 0f, 0f ) },
			{ "Max", new Color( 1f, 0.4f, 0.4f ) },
			{ "Value_Up", new Color( 0.4f, 0.8f, 1f ) },
			{ "Value_UpInfo", new Color( 0.4f, 0.8f, 1f ) },
			{ "BLUE", new Color( 0.4f, 0.8f, 1f ) },
			{ "Value_Down", new Color( 1f, 0.4f, 0.4f ) },
			{ "WHITE", Color.white },
		};

		public static void SetColor( this Text text, EnumDefine.TEXT_COLOR_TYPE color_type )
		{
			Color color;
			if( colors.TryGetValue( color_type.ToString(), out color ) )
			{
				text.color = color;
			}
		}
	}
}
