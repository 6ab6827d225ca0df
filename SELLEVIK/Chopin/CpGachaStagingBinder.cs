/*
 * Holds the scene references of the gacha staging setup (camera, background locator, animators,
 * sound binders and item boxes) and passes result data into its animators. list_animator_ is
 * indexed by ANIMATOR_INDEX, so the inspector list needs ROOM at 0, MOG at 1 and SPECIAL at 5
 * before the rarity and switch setters are used. BlockTransition sets a Block bool on active
 * animators that have one, and both ChangeActivity and Restart call it. OnDestroy destroys the
 * renderers' material instances and detaches the sound binders from the scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	public class CpGachaStagingBinder : MonoBehaviour 
	{
		public enum ANIMATOR_INDEX
		{
			ROOM		= 0,
			MOG			= 1,
			SPECIAL		= 5,
			
		}

		public enum ROOM_ANIM_TYPE
		{
			NORMAL		= 0,
			RARE		= 1,
		}


		[SerializeField]
		private Transform trans_camera_locator_ = null;
		
		[SerializeField]
		private Camera camera_ = null;
		
		[SerializeField]
		private Transform bg_locator_ = null;
		
		private GameObject	back_ground_ = null;

		[SerializeField]
		private List<Animator>	list_animator_ = null;

		[SerializeField]
		protected List<CpSoundPlayBinder> list_sound_binder_ = null;

		[SerializeField]
		private List<GameObject>	gacha_items = null;

		[SerializeField]
		private AnimatorOverrideController	rare_room_ovr = null;
		[SerializeField]
		private AnimatorOverrideController	normal_room_ovr = null;

		public Transform CameraLocator{ get { return trans_camera_locator_;	} }
		public Camera Camera { get { return camera_; } }
		public Transform BgLocator { get { return bg_locator_; } }
		/// <summary>
		/// This property only has a setter. The new background is parented under bg_locator_ with
		/// its local transform kept, while a null value is stored without any reparenting.
		/// </summary>
		public GameObject BackGroundObject { set 
			{ 
				back_ground_ = value;
				if(back_ground_ != null)
					back_ground_.transform.SetParent(bg_locator_, false);
			} }

		public List<Animator> AnimatorList { get { return list_animator_; } }

		public List<CpSoundPlayBinder> SoundBindList { get { return list_sound_binder_; } }

		/// <summary>
		/// Animators that are null, have no controller, are inactive themselves or lack the state
		/// on layer 0 are skipped, so a missing state causes no error.
		/// </summary>
		public void SetPlayStateAll(string state_name)
		{
			foreach(var anim in list_animator_)
			{
				if(anim != null && anim.runtimeAnimatorController != null && anim.gameObject.activeSelf && anim.HasState(0, Animator.StringToHash(state_name)))
					anim.Play(state_name);
			}
		}

		/// <summary>
		/// <para> アニメーションを有効にした際、ガチャ演出最初のアニメーションにしないとオブジェクトが表示されたすぐに </para>
		/// <para> 存在しない IDLE アニメーションを再生しようとしてエラーが出る、 </para>
		/// <para> 将来的に FSMアニメーションのエラーを制御できれば不要となるかもしれない</para>
		/// </summary>
		public void ChangeActivity(bool b)
		{
			gameObject.SetActive(b);
			if(b)
				BlockTransition(true);
		}

		public void Restart()
		{
			BlockTransition(true);
			SetPlayStateAll("Idle");	// アニメのリストは事前に紐付けされてる必要なし
		}

		public void BlockTransition(bool b)
		{
			list_animator_.ForEach
			(
				(anim) =>
				{
					// Disabled or inactive animators keep their old Block value until this is
					// called again while they are active.
					if(anim.isActiveAndEnabled)
					{
						// ブロック用オーバーライドまだないのが多いので
						if(Array.Exists(anim.parameters, (p) => p.name == "Block"))
							anim.SetBool("Block", b);
					}
				}
			);
		}

		/// <summary>
		/// 排出された最高レアリティの値を受け取る
		/// </summary>
		public void SetRoomRarity(int rarity)
		{
			list_animator_[(int)ANIMATOR_INDEX.ROOM].SetInteger("Rarity", rarity);
		}
		
		/// <summary>
		/// cp00コラボ専用の 排出された最高レアリティの値を受け取る
		/// </summary>
		public void SetMogRarity(int rarity)
		{
			list_animator_[(int)ANIMATOR_INDEX.MOG].SetInteger("Rarity", rarity);
		}

		/// <summary>
		/// ball特殊演出
		/// </summary>
		public void SetSpecialEffectSwitch(int number)
		{
			list_animator_[(int)ANIMATOR_INDEX.SPECIAL].SetInteger("switch", number);
		}

		/// <summary>
		/// 排出された個数を受け取る gacha_itemsから該当する箱オブジェクトを有効にしてボールの情報を上書きする
		/// </summary>
		public void SetGachaItemNum(List<CpGachaResultInfo> result_list)
		{
			// Only the box at index count-1 is activated; for example, 10 results turn on
			// gacha_items[9] and hide the rest. With no results, or with more results than boxes,
			// all boxes are hidden and no ball is set.
			int rec_count = result_list.Count;
			GameObject target = null;
			for(int i = 0; i < gacha_items.Count; i++)
			{
				if(i == rec_count - 1)
				{
					gacha_items[i].SetActive(true);
					target = gacha_items[i];
				}
				else
				{
					gacha_items[i].SetActive(false);
				}
			}
			if(target != null)
			{
				// Inactive balls are included, and ball j takes result j in hierarchy order, so
				// the box cannot hold more balls than there are results.
				CpGachaStagingBall[] ball_array = target.transform.GetComponentsInChildren<CpGachaStagingBall>(true);
				for(int j = 0; j < ball_array.Length; j++)
				{
					ball_array[j].SetUp(result_list[j]);
				}
			}
		}

		public void SetRoomAnimationType(CpGachaStagingBinder.ROOM_ANIM_TYPE type)
		{
			if(type == ROOM_ANIM_TYPE.RARE)
			{
				// Swaps the room animator's whole controller between the two override controllers
				// set in the inspector.
				list_animator_[(int)ANIMATOR_INDEX.ROOM].runtimeAnimatorController = rare_room_ovr;
			}
			else
			{
				// レア以外ならデフォルト用のオーバーライドに戻す
				list_animator_[(int)ANIMATOR_INDEX.ROOM].runtimeAnimatorController = normal_room_ovr;
			}
		}

		/// <summary>
		/// アニメから発火するSEを鳴らすための参照をセット scene =(process はデータを繋げないので)=> binder 
		/// </summary>
		public void SetAudioManager(CpSceneBaseWithTitlePanelFsm scene)
		{
			// Every binder gets the same scene; OnDestroy sets them back to null.
			foreach(var sound_binder in list_sound_binder_)
			{
				sound_binder.Scene = scene;
			}
		}

		
		void OnDestroy()
		{
			trans_camera_locator_ = null;
			
			camera_ = null;
			
			bg_locator_ = null;
			
			list_animator_ = null;

			 // gachaシーンに移行してからdestroyまでメモリプラス
				// メモリーリーク対策 Destroy が必要
				var meshrenderers = GetComponentsInChildren<MeshRenderer>(true);
				if (meshrenderers != null) {
					foreach (var meshrenderer in meshrenderers) {
						if (meshrenderer != null) {
							foreach (var material in meshrenderer.materials) {
								if (material != null) {
									Destroy(material);
								}
							}
						}
					}
				}
          
			// Binders that outlive this object no longer reference the scene.
			if (list_sound_binder_ != null) {
				foreach (var sb in list_sound_binder_) {
					sb.Scene = null;
				}
			}
			list_sound_binder_ = null;
			gacha_items = null;
			rare_room_ovr = null;
			normal_room_ovr = null;
		}
	}
}
