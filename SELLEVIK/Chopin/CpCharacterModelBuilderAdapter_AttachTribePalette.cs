/*
 * Recolours the builder's tribe, ear, rabbit ear, tail, hair skin and face model lists, in that
 * order, through the inherited palette logic. Each part takes the hair, eye or surface pair that
 * its material name or shader selects.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpCharacterModelBuilderAdapter_AttachTribePalette : CpCharacterModelBuilderAdapter_AttachPalette
	{
		public CpCharacterModelBuilderAdapter_AttachTribePalette(CpCharacterModelBuilder builder)
		: base(builder)
		{
		}

		public CpCharacterModelBuilderAdapter_AttachTribePalette(CpCharacterModelBuilder builder, bool is_shared)
		: base(builder, is_shared)
		{
		}

		protected override void ExecuteImpl_()
		{
			// 部位(tribe)
			ReAttachPalette(Builder.TribeModelList);

			// 耳
			ReAttachPalette(Builder.EarModelList);
			ReAttachPalette(Builder.RabbitEarModelList);

			// 尻尾
			ReAttachPalette(Builder.TailModelList);
			ReAttachPalette(Builder.HairSkinModelList);

			// 顔
			ReAttachPalette(Builder.FaceModelList);
		}
	}
}
