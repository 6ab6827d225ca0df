/*
 * Derives from the boots palette adapter and adds nothing: the constructor hands the builder and
 * the is_shared flag unchanged to the base.
 */
using UnityEngine;

namespace SELLEVIK
{
  namespace Chopin
  {
    public class CpCharacterModelBuilderAdapter_AttachLowBootsPalette : CpCharacterModelBuilderAdapter_AttachBootsPalette
    {
      #region コンストラクタ / デストラクタ.

		public CpCharacterModelBuilderAdapter_AttachLowBootsPalette( CpCharacterModelBuilder builder, bool is_shared )
			: base( builder,is_shared )
		{
			
		}

      #endregion
    }

  } //_ Chopin
} //_ SELLEVIK
