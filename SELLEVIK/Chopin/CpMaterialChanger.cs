/*
 * Swaps the materials of every renderer under this object, including inactive ones gathered in
 * Awake, for variants held by a CpMaterialController. Mode is used as the variant index, so
 * FadeAlpha asks for index 0 and Unlit for index 1. Setting change_ applies mode_ once on the next
 * Update. Nothing changes until Controller has been set.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpMaterialChanger : MonoBehaviour
	{
		public enum Mode
		{
			FadeAlpha,
			Unlit,
		}
		private CpMaterialController controller_;
		private Renderer[] renderers;
		public Mode mode_;
		public bool change_;

		public CpMaterialController Controller
		{
			set
			{
				this.controller_ = value;
			}
		}

		public void Update()
		{
			if (this.change_)
			{
				this.change_ = false;
				// The flag is cleared first, so the change runs once per set.
				this.ChangeMode(this.mode_);
			}
		}

		private void Awake()
		{
			this.renderers = base.GetComponentsInChildren<Renderer>(true);
		}

		private void Start()
		{
		}

		public void ChangeMode(Mode mode)
		{
			if (this.controller_ == null)
			{
				return;
			}
			if (this.renderers == null)
			{
				return;
			}
			for (int i = 0; i < this.renderers.Length; i++)
			{
				// Materials the controller has no variant for are left as they are.
				this.SetMaterial(this.renderers[i], (int)mode);
			}
		}

		private void SetMaterial(Renderer renderer, int mode)
		{
			Material material = null;
			// Reading renderer.materials gives this renderer its own material instances, and the
			// lookup matches by name containment, so instance names that only add a suffix still
			// match.
			Material[] materials = renderer.materials;
			for (int j = 0; j < materials.Length; j++)
			{
				if (materials[j] == null)
				{
					continue;
				}
				material = this.controller_.GetMaterial(materials[j].name, mode);
				if (material == null)
				{
					continue;
				}
				materials[j] = material;
			}
			renderer.materials = materials;
		}

		public void RenderEnable(bool flg)
		{
			for (int i = 0; i < this.renderers.Length; i++)
			{
				this.renderers[i].enabled = flg;
			}
		}
	}
}
