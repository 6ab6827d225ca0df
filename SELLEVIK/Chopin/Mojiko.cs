using System.Text;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// A text to check before it is used as a name: emoji and characters of four bytes in UTF-8
	/// (those outside the basic plane) are swapped for a replacement character.
	/// </summary>
	public class Mojiko
	{
		private readonly string text_;

		public Mojiko(string text)
		{
			text_ = text ?? string.Empty;
		}

		public string ReplaceEmojiAnd4Byte(char replacement)
		{
			var result = new StringBuilder(text_.Length);
			for (int i = 0; i < text_.Length; ++i)
			{
				char c = text_[i];
				if (char.IsHighSurrogate(c) && i + 1 < text_.Length && char.IsLowSurrogate(text_[i + 1]))
				{
					// One four-byte character becomes one replacement.
					result.Append(replacement);
					++i;
				}
				else if (IsEmoji(c))
				{
					result.Append(replacement);
				}
				else
				{
					result.Append(c);
				}
			}
			return result.ToString();
		}

		// Emoji of the basic plane: symbols and dingbats, arrows and shapes of the emoji set, the
		// keycap mark, joiner and variation selector.
		private static bool IsEmoji(char c)
		{
			return (c >= '\u2600' && c <= '\u27BF') || (c >= '\u2B00' && c <= '\u2BFF') ||
				c == '\u200D' || c == '\u20E3' || c == '\uFE0F' || char.IsSurrogate(c);
		}
	}
}
