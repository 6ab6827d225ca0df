/*
 * Defines the adapter base class that builders queue as build steps, along with adapters that
 * re-apply palettes to each body and equipment part. An adapter keeps its builder, reads managers
 * and master data through it, and reports completion to the listener passed to Execute. The
 * builder then starts the next adapter. The palette attachers override ExecuteImpl_ from
 * CpCharacterModelBuilderAdapter_AttachPalette and call ReAttachPalette once for each model list
 * of their part.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpCharacterModelBuilderAdapter
	{
		protected CpModelBuilder builder_;
		public bool LowDetailMode;
		/// <summary>
		/// After Execute, CpModelBuilder copies these entries for model-loading and motion
		/// adapters, then clears the list for every adapter, so it holds only the latest run's
		/// URIs.
		/// </summary>
		private List<string> uri_list_ = new List<string>();
		
		//===============================================
		// プロパティ
		//===============================================
		public List<string> UriList { get { return uri_list_; } }

		//===============================================
		// メソッド
		//===============================================
		public CpCharacterModelBuilderAdapter(CpModelBuilder builder)
		{
			builder_ = builder;
		}
		
		/// <summary>
		/// The default step does no work and reports success synchronously; with no listener it
		/// does nothing at all.
		/// </summary>
		public virtual void Execute(object user_data, ICpCharacterModelBuilderAdapterListener listener = null)
		{
			if (null != listener) {
				listener.OnComplete_CharacterModelBuilderAdapter(user_data);
			}
		}

		//=============================================================
		// アクセサ
		//=============================================================
		protected CpModelManager GetModelManager() { return ModelBuilder.ModelManager; }
		protected CpResourceManager GetResourceManager() { return ModelBuilder.ResourceManager; }
		protected CpMasterData GetMasterData() { return ModelBuilder.MasterData; }

		/// <summary>
		/// Uses as, so it is null when the adapter belongs to a monster builder; MonsterBuilder is
		/// null in the opposite case.
		/// </summary>
		public CpCharacterModelBuilder Builder { get { return builder_ as CpCharacterModelBuilder; } }
		public CpMonsterModelBuilder MonsterBuilder { get { return builder_ as CpMonsterModelBuilder; } }
		public CpModelBuilder ModelBuilder { get { return builder_; } }
		
	};

    public class CpCharacterModelBuilderAdapter_AttachArmorPalette : CpCharacterModelBuilderAdapter_AttachPalette
	{
		public CpCharacterModelBuilderAdapter_AttachArmorPalette(CpCharacterModelBuilder builder)
			: base(builder)
		{
		}

		protected override void ExecuteImpl_()
		{
			ReAttachPalette(Builder.ArmorModelList);
		}
		
	};    

    public class CpCharacterModelBuilderAdapter_AttachBootsPalette : CpCharacterModelBuilderAdapter_AttachPalette
	{
		public CpCharacterModelBuilderAdapter_AttachBootsPalette(CpCharacterModelBuilder builder)
			: base(builder)
		{
		}
		
		/// <summary>
		/// Passes is_shared to the AttachPalette base; the low-detail builders supply
		/// kMaterialSharedSetting here.
		/// </summary>
		public CpCharacterModelBuilderAdapter_AttachBootsPalette(CpCharacterModelBuilder builder, bool is_shared)
			: base(builder, is_shared)
		{
		}

		protected override void ExecuteImpl_()
		{
			ReAttachPalette(Builder.BootsModelList);
		}
		
	};    

    public class CpCharacterModelBuilderAdapter_AttachEyePalette : CpCharacterModelBuilderAdapter_AttachPalette
	{
		public CpCharacterModelBuilderAdapter_AttachEyePalette(CpCharacterModelBuilder builder)
			: base(builder)
		{
		}

		/// <summary>
		/// FaceModelList is re-attached here and again by the hair attacher, so builders that run
		/// both apply face palettes twice.
		/// </summary>
		protected override void ExecuteImpl_()
		{
			ReAttachPalette(Builder.EyeModelList);
			ReAttachPalette(Builder.FaceModelList);
		}

	}; 

    public class CpCharacterModelBuilderAdapter_AttachGauntletPalette : CpCharacterModelBuilderAdapter_AttachPalette
	{
		public CpCharacterModelBuilderAdapter_AttachGauntletPalette(CpCharacterModelBuilder builder)
			: base(builder)
		{
		}
		
		public CpCharacterModelBuilderAdapter_AttachGauntletPalette(CpCharacterModelBuilder builder, bool is_shared)
			: base(builder, is_shared)
		{
		}

		protected override void ExecuteImpl_()
		{
			ReAttachPalette(Builder.GauntletModelList);
		}
	};    

    public class CpCharacterModelBuilderAdapter_AttachHairPalette : CpCharacterModelBuilderAdapter_AttachPalette
	{
		public CpCharacterModelBuilderAdapter_AttachHairPalette(CpCharacterModelBuilder builder)
			: base(builder)
		{
		}
		
		public CpCharacterModelBuilderAdapter_AttachHairPalette(CpCharacterModelBuilder builder, bool is_shared)
			: base(builder, is_shared)
		{
		}

		protected override void ExecuteImpl_()
		{
			// Covers every hair list plus the face, beard and eye-beard models, so a hair palette
			// change reaches all of them.
			ReAttachPalette(Builder.HairFrontModelList);
			ReAttachPalette(Builder.HairTopModelList);
			ReAttachPalette(Builder.HairRearModelList);
			ReAttachPalette(Builder.HairSkinModelList);
			ReAttachPalette(Builder.FaceModelList);
			ReAttachPalette(Builder.BeardModelList);
			ReAttachPalette(Builder.EyeBeardModelList);
		}

	}; 

    public class CpCharacterModelBuilderAdapter_AttachHeadPalette : CpCharacterModelBuilderAdapter_AttachPalette
	{
		public CpCharacterModelBuilderAdapter_AttachHeadPalette(CpCharacterModelBuilder builder)
			: base(builder)
		{
		}

		protected override void ExecuteImpl_()
		{
			ReAttachPalette(Builder.HeadModelList);
		}

	}; 
}
