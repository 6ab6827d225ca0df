/*
 * Holds a staging prefab's inspector references and gives the owning scene its camera, locators,
 * animators, particles and sound binders. It also applies per-draw visuals: material-count
 * markers, lottery background overrides, an element texture and a weapon thumbnail. Material and
 * override lists are indexed by position, so their inspector order carries meaning. OnDestroy
 * destroys the instanced materials of every child renderer and clears all references, detaching
 * the sound binders from their scene first.
 */
using SELLEVIK.Chopin;
using System.Collections.Generic;
using UnityEngine;

public class CpStagingBinder
: MonoBehaviour
{
	[SerializeField]
	private Transform						trans_camera_locator_;

	//! カメラ
	[SerializeField]
	private Camera							camera_;

	[SerializeField]
	private MeshRenderer					weapon_mesh_;

	[SerializeField]
	private MeshRenderer					attr_mesh_;

	[SerializeField]
	private Texture							attr_fire_;

	[SerializeField]
	private Texture							attr_ice_;

	[SerializeField]
	private Texture 						attr_wind_;

	[SerializeField]
	private Texture 						attr_thunder_;

	[SerializeField]
	private Texture 						attr_dark_;

	[SerializeField]
	private Texture 						attr_light_;

	[SerializeField]
	private	Transform						trans_weapon_locator_;

	[SerializeField]
	private List<Animator>					list_animator_;

	//! ガチャ専用アニメーター
	[SerializeField]
	private GameObject						lottery_animator_object_;

	[SerializeField]
	private List<ParticleSystem>			list_particle_system_;

	[SerializeField]
	protected List<CpSoundPlayBinder>	    list_sound_binder_;

	/// <summary>
	/// Position i is the marker for i+1 materials; SetMaterialNum and GetMaterialAnimators both map
	/// a count to index count-1.
	/// </summary>
	[SerializeField]
	private List<GameObject>				material_locators;

	private CpSceneBaseFsm					parent_scene_;
	
	/// <summary>
	/// SetLottery indexes this list and move_ovrs_ at 0 to 2, so each needs at least three entries.
	/// </summary>
	[SerializeField]
	private List<AnimatorOverrideController> room_ovrs_;

	[SerializeField]
	private List<AnimatorOverrideController> move_ovrs_;

	//! カメラ位置を指定するロケーションを取得する
	public Transform			CameraLocator
	{
		get{ return this.trans_camera_locator_; }
	}
	
	//! カメラを取得する
	public Camera				Camera
	{
		get{ return this.camera_; }
	}

	public Transform			WeaponLocator
	{
		get{ return this.trans_weapon_locator_; }
	}

	//! アニメータを取得
	public List<Animator>				AnimatorList
	{
		get{ return this.list_animator_; }
	}

	//! ガチャ専用アニメータを取得
	public GameObject					LotteryAnimatorObject
	{
		get{ return this.lottery_animator_object_; }
	}

	//! 素材数に応じて素材を示すオブジェクトの表示を切り替える
	public void SetMaterialNum(int material_num)
	{
		// Only the locator at material_num-1 is activated, e.g. 2 shows index 1; 0, negatives or
		// counts past the list hide every locator.
		for(int i = 0;i < this.material_locators.Count;i++)
		{
			if(i == material_num - 1)
			{
				this.material_locators[i].SetActive(true);
			}else
			{
				this.material_locators[i].SetActive(false);
			}
		}
	}

	//! 素材を示すオブジェクトのアニメーターを再生する
	public void PlayMaterialAnim(int material_num,string state_name)
	{
		Animator[] animators = this.GetMaterialAnimators(material_num);
		if(null == animators)
		{
			return;
		}

		foreach(var anim in animators)
		{
			if(null == anim)
			{
				continue;
			}
			anim.Play(state_name);
		}
	}

	//! 素材を示すオブジェクトのアニメーターを返す
	public Animator[] GetMaterialAnimators(int material_num)
	{
		// A count of 0 or less returns null, which PlayMaterialAnim treats as nothing to play; a
		// count above the list size throws.
		if(material_num <= 0) return null;

		return this.material_locators[material_num - 1].GetComponentsInChildren<Animator>();
	}

	//! 親シーンの取得と設定
	public CpSceneBaseFsm 				ParentScene
	{
		get
		{
			return this.parent_scene_;
		}
		set
		{
			parent_scene_ = value;
		}
	}
	
	//! ガチャの背景を変更する
	public void SetLottery(int lottery_num)
	{
		// 3 and 2 pick entries 2 and 1, and every other value falls back to entry 0. Animator 0
		// takes the room override, animator 2 takes the move override, and animator 1 is left as
		// it is.
		if (lottery_num == 3)
		{
			list_animator_[0].runtimeAnimatorController = room_ovrs_[2];
			list_animator_[2].runtimeAnimatorController = move_ovrs_[2];
		}
		else if (lottery_num == 2)
		{
			list_animator_[0].runtimeAnimatorController = room_ovrs_[1];
			list_animator_[2].runtimeAnimatorController = move_ovrs_[1];
		}
		else
		{
			list_animator_[0].runtimeAnimatorController = room_ovrs_[0];
			list_animator_[2].runtimeAnimatorController = move_ovrs_[0];
		}
	}
	
	//! 属性をテクスチャで設定する
	public void SetAttr(EnumDefine.ATTRIBUTE attribute) { SetAttr((EnumDefine.Element)attribute); }

	/// <summary>
	/// Also reached from the ATTRIBUTE overload through a direct enum cast, so the values map by
	/// number.
	/// </summary>
	public void SetAttr(EnumDefine.Element element)
	{
		Texture tex = null;
		if( element == EnumDefine.Element.FIRE  )
		{
			tex = this.attr_fire_;
		}else if( element == EnumDefine.Element.ICE )
		{
			tex = this.attr_ice_;
		}else if( element == EnumDefine.Element.WIND )
		{
			tex = this.attr_wind_;
		}else if( element == EnumDefine.Element.THUNDER )
		{
			tex = this.attr_thunder_;
		}else if( element == EnumDefine.Element.DARK )
		{
			tex = this.attr_dark_;
		}else if( element == EnumDefine.Element.SHINE )
		{
			tex = this.attr_light_;
		}
		

		// An element with no matching texture, or with an empty texture slot, hides the attribute
		// mesh instead of leaving an old texture showing.
		if( null != tex )
		{
			// Reading .material gives this renderer its own material instance, so the shared asset
			// is unchanged; OnDestroy frees that instance.
			this.attr_mesh_.material.mainTexture = tex;
			this.attr_mesh_.gameObject.SetActive(true);
		}else
		{
			this.attr_mesh_.gameObject.SetActive(false);
		}
	}

	//! アイテム武器のテクスチャの差し替え
	public void SetThumbnailTexture(Texture2D texture)
	{
		this.weapon_mesh_.material.mainTexture = texture;
	}

	public void SetThumbnailTexture(Material material)
	{
		// Copies the source material's _DetailTex into the first slot. materials returns this
		// renderer's instanced copies, so only this renderer changes.
		this.weapon_mesh_.materials[0].mainTexture = material.GetTexture("_DetailTex");
	}

	//! パーティクルシステムの取得
	public List<ParticleSystem>	ParticleSystemList
	{
		get{ return this.list_particle_system_; }
	}
	
	public List<CpSoundPlayBinder> SoundBindList
	{
		get{ return this.list_sound_binder_; }
	}
	
	public void SetAudioManager(CpSceneBaseWithTitlePanelFsm audio_manager)
	{
		// Points every sound binder at the given scene; OnDestroy sets them back to null.
		foreach(CpSoundPlayBinder sound_bind in list_sound_binder_)
		{
			sound_bind.Scene = audio_manager;
		}
	}

	void OnDestroy()
	{
		// mesh object のマテリアル解放
		MeshRenderer[] mesh_renderer = base.GetComponentsInChildren<MeshRenderer>( true );
		// renderer.materials returns per-renderer instances, creating them if needed. Unity does
		// not free these with the object, so each one is destroyed here, including the copies made
		// by SetAttr and SetThumbnailTexture.
		if( null != mesh_renderer )
		{
			foreach( MeshRenderer renderer in mesh_renderer )
			{
				if( null != renderer )
				{
					foreach( var material in renderer.materials )
					{
						if( null != material )
						{
							Object.Destroy( material );
						}
					}
				}
			}
		}

		// References are cleared only after the materials are freed, and the sound binders are
		// detached before their list is dropped so none keep pointing at the scene.
		trans_camera_locator_ = null;
		camera_ = null;
		weapon_mesh_ = null;
		attr_mesh_ = null;
		attr_fire_ = null;
		attr_ice_ = null;
		attr_wind_ = null;
		attr_thunder_ = null;
		attr_dark_ = null;
		attr_light_ = null;
		trans_weapon_locator_ = null;
		list_animator_ = null;
		lottery_animator_object_ = null;
		list_particle_system_ = null;
		if( null != list_sound_binder_ )
		{
			foreach(CpSoundPlayBinder sound_bind in this.list_sound_binder_)
			{
				sound_bind.Scene = null;
			}
		}
		list_sound_binder_ = null;
		material_locators = null;
		parent_scene_ = null;
		room_ovrs_ = null;
		move_ovrs_ = null;
	}
}
