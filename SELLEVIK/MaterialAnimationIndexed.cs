/*
 * Lets the bones of a skinned mesh each carry a MaterialAnimation, and drives all of them through
 * one property block on the SkinnedMeshRenderer. Start writes each vertex's bone index into uv2 so
 * a shader can pick per-bone parameters. It then collects the bones that have a MaterialAnimation
 * and gives each its bone index as a property-name suffix. Each Update clears the block, lets
 * every collected component write its suffixed values, and applies the block to the renderer.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialAnimationIndexed : MonoBehaviour
{
	// 子供に MaterialAnimation がある場合、そのリスト.
	List<GameObject> materialAnimObjList;

	private MaterialPropertyBlock props;
	
	// ----------------------------------------------------
	void SetMaterialParams(Material mat, SkinnedMeshRenderer smr) {
		Transform[] bones = smr.bones;
		for(int boneIdx = 0; boneIdx < bones.Length; ++boneIdx) {
			GameObject go = bones[boneIdx].gameObject;
			MaterialAnimation ma = go.GetComponent<MaterialAnimation>();
			if(ma != null) {
				string idx = boneIdx.ToString();
				Color UVColor = ma._Color;
				float Contrast = ma._Contrast;
				Vector2 Translate = ma._UVTranslate;
				float UVRotation = ma._UVRotation;
				Vector2 UVTile = ma._UVScale;
				Vector2 UVOffset = ma._UVOffset;
				
				mat.SetFloat("_Contrast", Contrast);
				mat.SetColor("_Color"+idx, UVColor);
				mat.SetVector("_UVTranslation"+idx, Translate);
				mat.SetFloat("_UVRotation"+idx, UVRotation);
				mat.SetVector("_MainTex_ST"+idx, new Vector4(UVTile.x, UVTile.y, UVOffset.x, UVOffset.y));
			}
		}
	}

	/// <summary>
	/// Walks smr.bones on each call instead of the cached list. Each component writes under its own
	/// suffix only if InitMaterialAnimObjectList has already set its IDs.
	/// </summary>
	void SetMaterialBlockParams(MaterialPropertyBlock matPropBlock, SkinnedMeshRenderer smr) {
		foreach(Transform tsm in smr.bones) {
			GameObject go = tsm.gameObject;
			MaterialAnimation ma = go.GetComponent<MaterialAnimation>();
			if(ma != null) {
				ma.SetMaterialPropertyBlock(matPropBlock);
			}
		}
	}
	
	/// <summary>
	/// Stores each vertex's boneIndex0 in both uv2 components, so a vertex bound to bone 5 gets
	/// (5,5). An existing uv2 of the right length is overwritten in place, otherwise a new array is
	/// made. The result is assigned to sharedMesh, so every renderer using that mesh asset sees it.
	/// </summary>
	public void EncodeSkinnedMeshIndices(SkinnedMeshRenderer smr) {
		int vertCount = smr.sharedMesh.vertexCount;
		Vector2[] uvs = smr.sharedMesh.uv2;
		if(uvs.Length != vertCount) {
			uvs = new Vector2[vertCount];
		}
		
		BoneWeight[] bws = smr.sharedMesh.boneWeights;
		for(int i = 0; i < vertCount; ++i) {
			int boneIndex = bws[i].boneIndex0;
			float boneIndexF = (float)boneIndex;
			uvs[i] = new Vector2(boneIndexF, boneIndexF);
		}
		smr.sharedMesh.uv2 = uvs;
		
	}
	/// <summary>
	/// The list is cleared and rebuilt, so repeated calls add no duplicates. boneIdx follows
	/// smr.bones, the same indexing the bone weights use, so suffix N matches the uv2 value N.
	/// </summary>
	public void InitMaterialAnimObjectList(SkinnedMeshRenderer smr) {
		if(materialAnimObjList == null) {
			materialAnimObjList = new List<GameObject>();
		}
		materialAnimObjList.Clear();
		Transform[] bones = smr.bones;
		for(int boneIdx = 0; boneIdx < bones.Length; ++boneIdx) {
			GameObject go = bones[boneIdx].gameObject;
			MaterialAnimation ma = go.GetComponent<MaterialAnimation>();
			if(ma != null) {
				ma.InitPropertyBlockParameters(boneIdx);
				materialAnimObjList.Add(go);
			}
		}
	}
	
	// ----------------------------------------------------
	void Start () {
		SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
		if(smr != null) {
			props = new MaterialPropertyBlock();
			EncodeSkinnedMeshIndices(smr);
			InitMaterialAnimObjectList(smr);
		}
	}
	/// <summary>
	/// Re-fetches each component every frame and skips any GameObject whose MaterialAnimation has
	/// since been removed.
	/// </summary>
	void Update () {
		SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
		if(smr == null) { return; }
		
		props.Clear();
		int len = materialAnimObjList.Count;
		for(int i = 0; i < len; ++i) {
			GameObject go = materialAnimObjList[i];
			MaterialAnimation ma = go.GetComponent<MaterialAnimation>();
			if(ma != null) {
				ma.SetMaterialPropertyBlock(props);
			}
		}
		smr.SetPropertyBlock(props);
	}
}
