/*
 * On Awake, gives every non-null image in the inspector list the fixed opaque colour (122, 138,
 * 255 out of 255). Null entries are skipped, and an unassigned list is tolerated.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	[AddComponentMenu("Eleven/UI/オプションで変更する色を適応させたいやつ")]
	public class CpWindowColorSetupper : MonoBehaviour 
	{
		#region Serialize private fields
		[SerializeField] private List<UnityEngine.UI.Image> list_ = null;
		#endregion

		#region MonoBehaviour user function
		private void Awake()
		{
			if( list_ != null )
			{
				foreach( UnityEngine.UI.Image image in list_ )
				{
					if( null == image )
					{
						continue;
					}

					image.color = Color.white;
					image.color = new Color( 122f / 255f, 138f / 255f, 1f, 1f );
				}
			}
		}
		#endregion
	}
}
