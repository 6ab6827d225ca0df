/*
 * Pushes builder colour pairs onto the materials of character model parts. Execute runs the
 * subclass hook ExecuteImpl_ synchronously, then reports completion to the listener and hands
 * user_data back unchanged. Subclasses call ReAttachPalette on their model lists from that hook.
 * For each model, AttachColorPalette reads the shared material name and the shader name to pick
 * one colour pair. GetTargetMaterial then decides whether the pair lands on the shared material or
 * on this renderer's own copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpCharacterModelBuilderAdapter_AttachPalette : CpCharacterModelBuilderAdapter
	{
		/// <summary>
		/// When true, colours go to sharedMaterial, which Unity shares with every renderer using
		/// that asset. When false, Renderer.material gives this renderer its own copy, so other
		/// models keep their colours.
		/// </summary>
		protected bool is_use_shared_material_;

		public CpCharacterModelBuilderAdapter_AttachPalette(CpModelBuilder builder)
		: base(builder)
		{
			is_use_shared_material_ = false;
		}

		public CpCharacterModelBuilderAdapter_AttachPalette(CpModelBuilder builder, bool is_shared)
		: base(builder)
		{
			is_use_shared_material_ = is_shared;
		}

		public override void Execute(System.Object user_data, ICpCharacterModelBuilderAdapterListener listener)
		{
			ExecuteImpl_();

			if (null != listener)
			{
				listener.OnComplete_CharacterModelBuilderAdapter(user_data);
			}
		}

		virtual protected void ExecuteImpl_() {}

		protected void ReAttachPalette(List<Graphic.CpModel> list)
		{
			foreach (Graphic.CpModel model in list)
			{
				AttachColorPalette(model);
			}
		}

		protected Material GetTargetMaterial(Graphic.CpModel model)
		{
			if (is_use_shared_material_)
			{
				return model.gameObject.GetComponent<Renderer>().sharedMaterial;
			}
			return model.gameObject.GetComponent<Renderer>().material;
		}

		protected void AttachColorPalette(Graphic.CpModel model)
		{
			if (null == model.gameObject.GetComponent<Renderer>()) { return; }
			if (null == model.gameObject.GetComponent<Renderer>().sharedMaterial) { return; }
			if (null == model.gameObject.GetComponent<Renderer>().sharedMaterial.shader) { return; }

			// hairは統一
			if (0 < model.gameObject.GetComponent<Renderer>().sharedMaterial.name.IndexOf("_hed_") || 0 < model.gameObject.GetComponent<Renderer>().sharedMaterial.name.IndexOf("_brw_"))
			{
				GetTargetMaterial(model).SetColor("_SurfaceColor", Builder.MainHairColor);
				GetTargetMaterial(model).SetColor("_SubSurfaceColor", Builder.SubHairColor);
				return;
			}

			// Order matters here: a shader named with SkinHighlightAlphaMask also contains
			// SkinHighlightAlpha, so the mask test has to come first. A match counts only when the
			// text starts after the first character, because each test is 0 < IndexOf.
			if (0 < model.gameObject.GetComponent<Renderer>().sharedMaterial.shader.name.IndexOf("SkinHighlightAlphaMask"))
			{
				GetTargetMaterial(model).SetColor("_SurfaceColor", Builder.MainEyeColor);
				GetTargetMaterial(model).SetColor("_SubSurfaceColor", Builder.SubEyeColor);
				return;
			}
			else if (0 < model.gameObject.GetComponent<Renderer>().sharedMaterial.shader.name.IndexOf("SkinHighlightMask"))
			{
				GetTargetMaterial(model).SetColor("_SurfaceColor", Builder.MainSurfaceColor);
				GetTargetMaterial(model).SetColor("_SubSurfaceColor", Builder.SubSurfaceColor);
				return;
			}
			else if (0 < model.gameObject.GetComponent<Renderer>().sharedMaterial.shader.name.IndexOf("SkinHighlightAlpha"))
			{
				return;
			}
		}

	}




}
