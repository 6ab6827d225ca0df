/*
 * Keeps one pair per distinct source material found on a target's renderers: the original shared
 * material at index 0, and at index 1 a copy using shader_, named with COPY_EXTENSION. Materials
 * whose shader is in ignore_list_ are skipped. AddMaterialChanger attaches a CpMaterialChanger and
 * registers the target's materials. GetMaterial then serves variants by name and index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpMaterialController : MonoBehaviour
	{
		[System.Serializable]
		public class MaterialInfo
		{
			private string symbol_name = string.Empty;
			[SerializeField]
			private List<Material> material_ = new List<Material>();

			public void Add(Material mat)
			{
				this.material_.Add(mat);
			}

			public Material GetMaterial(int index)
			{
				if (index < 0 || index >= this.material_.Count)
				{
					return null;
				}
				return this.material_[index];
			}

			public void SetMaterialName(string name)
			{
				this.symbol_name = name;
			}

			public bool IsMaterial(string name)
			{
				if (this.material_.Count == 0)
				{
					return false;
				}
				// An entry matches any name that contains its symbol, so a name with an added
				// suffix still matches; an empty entry matches nothing.
				return name.Contains(this.symbol_name);
			}
		}
		[SerializeField]
		private Shader shader_;
		public string COPY_EXTENSION = "_COPY";
		[SerializeField]
		private List<MaterialInfo> material_list_ = new List<MaterialInfo>();
		[SerializeField]
		private List<Shader> ignore_list_ = new List<Shader>();

		private void AddMaterial(GameObject target_root)
		{
			Renderer[] renderers = target_root.GetComponentsInChildren<Renderer>(true);
			if (renderers == null)
			{
				return;
			}
			for (int i = 0; i < renderers.Length; i++)
			{
				if (!(renderers[i] == null))
				{
					this.AddMaterial(renderers[i]);
				}
			}
		}

		private void OnDestroy()
		{
			this.material_list_.Clear();
			this.material_list_ = null;
			Resources.UnloadUnusedAssets();
		}

		private void AddMaterial(Renderer renderer)
		{
			Material material = null;
			Material copyMaterial = null;
			string mat_name = string.Empty;
			MaterialInfo materialInfo = null;
			if (renderer.sharedMaterials == null)
			{
				return;
			}
			for (int i = 0; i < renderer.sharedMaterials.Length; i++)
			{
				if (!(renderer.sharedMaterials[i] == null))
				{
					Shader ignoreShader = this.ignore_list_.Find((Shader x) => x == renderer.sharedMaterials[i].shader);
					if (!(ignoreShader != null))
					{
						material = renderer.sharedMaterials[i];
						mat_name = material.name;
						// A material is registered only when no entry both contains its name and
						// shares its source, so each distinct source gets one entry.
						int materialNameIndex = this.material_list_.FindIndex((MaterialInfo x) => x.IsMaterial(mat_name) == true && this.IsSameSource(x, mat_name));
						if (materialNameIndex == -1)
						{
							materialInfo = new MaterialInfo();
							material = renderer.sharedMaterials[i];
							material.name = mat_name;
							materialInfo.SetMaterialName(mat_name);
							materialInfo.Add(material);
							copyMaterial = UnityEngine.Object.Instantiate<Material>(material);
							copyMaterial.name = mat_name + COPY_EXTENSION;
							copyMaterial.shader = this.shader_;
							materialInfo.Add(copyMaterial);
							this.material_list_.Add(materialInfo);
						}
					}
				}
			}
		}

		public Material GetMaterial(string name, int index)
		{
			MaterialInfo materialInfo = null;
			int bestLength = -1;
			foreach (MaterialInfo info in this.material_list_)
			{
				Material original = info.GetMaterial(0);
				// The longest original name wins among entries that match. For "BodyArmor
				// (Instance)", entries "Body" and "BodyArmor" both match and "BodyArmor" is
				// chosen. An index outside the pair returns null.
				if (info.IsMaterial(name) && original != null && original.name.Length > bestLength)
				{
					materialInfo = info;
					bestLength = original.name.Length;
				}
			}
			if (materialInfo == null)
			{
				return null;
			}
			return materialInfo.GetMaterial(index);
		}

		private bool IsSameSource(MaterialInfo info, string name)
		{
			Material original = info.GetMaterial(0);
			if (original == null)
			{
				return false;
			}
			string source = original.name;
			// For an original named "Body", the names "Body", "Body (Instance)" and "Body_COPY"
			// count as the same source.
			return name == source || name.StartsWith(source + " (") || name.StartsWith(source + this.COPY_EXTENSION);
		}

		public CpMaterialChanger AddMaterialChanger(GameObject target)
		{
			CpMaterialChanger cpMaterialChanger = target.GetComponent<CpMaterialChanger>();
			// An existing changer is returned without registering the target's materials again.
			if (cpMaterialChanger != null)
			{
				return cpMaterialChanger;
			}
			cpMaterialChanger = target.AddComponent<CpMaterialChanger>();
			cpMaterialChanger.Controller = this;
			this.AddMaterial(target);
			return cpMaterialChanger;
		}
	}
}
