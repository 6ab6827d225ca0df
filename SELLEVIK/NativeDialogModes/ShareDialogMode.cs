/*
 * Enumerates four share dialog modes: automatic, native, web and feed.
 */
using UnityEngine;

namespace NativeDialogModes
{
	public enum ShareDialogMode
	{
		AUTOMATIC,
		NATIVE,
		WEB,
		FEED
	}
}
