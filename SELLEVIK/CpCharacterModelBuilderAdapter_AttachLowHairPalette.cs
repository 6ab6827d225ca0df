/*
 * Derives from the hair palette adapter and adds no members; the constructor passes the builder
 * and the is_shared flag straight to the base.
 */
using UnityEngine;

namespace SELLEVIK
{
  namespace Chopin
  {
    public class CpCharacterModelBuilderAdapter_AttachLowHairPalette : CpCharacterModelBuilderAdapter_AttachHairPalette
    {
      #region コンストラクタ / デストラクタ.

		public CpCharacterModelBuilderAdapter_AttachLowHairPalette( CpCharacterModelBuilder builder, bool is_shared )
			: base( builder, is_shared )
		{
			
		}

      #endregion
    }
  } //_ Chopin
} //_ SELLEVIK
