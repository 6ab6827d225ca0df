/*
 * Derives from the tribe palette adapter unchanged; its only code is a constructor forwarding the
 * builder and the is_shared flag to the base.
 */
using UnityEngine;

namespace SELLEVIK
{
  namespace Chopin
  {
    public class CpCharacterModelBuilderAdapter_AttachLowTribePalette : CpCharacterModelBuilderAdapter_AttachTribePalette
    {
      #region コンストラクタ / デストラクタ.

		public CpCharacterModelBuilderAdapter_AttachLowTribePalette( CpCharacterModelBuilder builder, bool is_shared )
			: base( builder, is_shared )
		{
			
		}

      #endregion
    }
  } //_ Chopin
} //_ SELLEVIK
