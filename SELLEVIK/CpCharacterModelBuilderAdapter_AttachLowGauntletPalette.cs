/*
 * Derives from the gauntlet palette adapter without changes; its constructor only forwards the
 * builder and the is_shared flag to the base constructor.
 */
using UnityEngine;

namespace SELLEVIK
{
  namespace Chopin
  {
    public class CpCharacterModelBuilderAdapter_AttachLowGauntletPalette : CpCharacterModelBuilderAdapter_AttachGauntletPalette
    {
      #region コンストラクタ / デストラクタ.

		public CpCharacterModelBuilderAdapter_AttachLowGauntletPalette( CpCharacterModelBuilder builder, bool is_shared )
			: base( builder, is_shared )
		{
			
		}
      #endregion
    }

  } //_ Chopin
} //_ SELLEVIK
