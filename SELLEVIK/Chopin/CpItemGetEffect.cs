/*
 * Plays an item-get effect. Setup places a character model under the locator, attaches the
 * background, picks the execute state for the character's tribe and prepares an optional glow pass
 * on the camera. BeginEffect plays a character animation, chosen from the equipment slot or weapon
 * kind or given directly, together with the execute state on this object's Animator. Update polls
 * that state and calls the stored callback once when layer 0 reaches its end, while IdleEffect and
 * OnDestroy tear down the glow. Setup must come before BeginEffect, IdleEffect and
 * PrepareGlowScene, which use the character and animator it sets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class CpItemGetEffect : MonoBehaviour
	{
		[SerializeField]
		GameObject character_locator_ = null;
		[SerializeField]
		Camera camera_ = null;
		[SerializeField]
		Transform bg_locator_ = null;
		CpPostGlow postGlow_;

		GameObject back_ground_ = null;

		CpModelBuilder character_ = null;

		Animator animator_ = null;

		bool is_effect_anim_ = false;
		System.Action complete_callback_;

		private string ExecuteStateName = string.Empty;
		
		/// <summary>
		/// Both dictionaries are rebuilt in Awake, so these initial instances are replaced.
		/// </summary>
		private Dictionary<EnumDefine.EQUIPMENT_POS, string> state_list_ = new Dictionary<EnumDefine.EQUIPMENT_POS, string>(5);
		private Dictionary< EnumDefine.WEAPON_KIND_FLAG, string> state_wepon_list_ = new Dictionary<EnumDefine.WEAPON_KIND_FLAG, string>(10);


		public GameObject BackGroundObject
		{ get { return back_ground_; }
			set { back_ground_ = value;
				if(back_ground_ != null)
					back_ground_.transform.SetParent(bg_locator_, false);
			}
		}

		void Awake()
		{
			// Slots missing from this map, such as RIGHT_HAND, RING or NECKLACE, fall back to
			// GetStateNameWepon.
			state_list_ = new Dictionary<EnumDefine.EQUIPMENT_POS, string>()
			{
				{EnumDefine.EQUIPMENT_POS.HEAD, "Head"},
				{EnumDefine.EQUIPMENT_POS.BODY, "Armor"},
				{EnumDefine.EQUIPMENT_POS.LEG,	"Foot"},
				{EnumDefine.EQUIPMENT_POS.HAND, "Arm"},
			};
			
			// Several weapon kinds share a state; kinds not listed here fall back to Sword01 in
			// GetStateNameWepon.
			state_wepon_list_ = new Dictionary<EnumDefine.WEAPON_KIND_FLAG, string>()
			{
				{EnumDefine.WEAPON_KIND_FLAG.ONE_HANDED_SHIELD, "Sword01"},
				{EnumDefine.WEAPON_KIND_FLAG.DAGGER, "Sword01"},
				{EnumDefine.WEAPON_KIND_FLAG.SWORD_SHIELD, "Sword01"},
				{EnumDefine.WEAPON_KIND_FLAG.SHIELD, "Sword01"},
				{EnumDefine.WEAPON_KIND_FLAG.VERSATILITY, "Sword02"},
				{EnumDefine.WEAPON_KIND_FLAG.CLUB, "Rod"},
				{EnumDefine.WEAPON_KIND_FLAG.BIG, "Axe"},
			};
			
		}
		
		void Update()
		{
			if( is_effect_anim_ && !string.IsNullOrEmpty(ExecuteStateName) 
			   	&& animator_ != null)
			{
				
				// The callback waits until the execute state is actually current, so the previous
				// state's time is not taken for the end.
				if(animator_.GetCurrentAnimatorStateInfo(0).IsName(ExecuteStateName))
				{
					//最後まで再生したかどうか
					if(animator_.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
					{
						is_effect_anim_ = false;
						CompleteEffect();
					}
				}
			}
		}

		public void Setup(CpModelBuilder character, GameObject background)
		{
			character_ = character;

			// SetParent with false keeps the local values, which are then reset so the model sits
			// exactly at the locator with identity rotation and unit scale.
			character_.Character.transform.SetParent(character_locator_.transform, false);
			character_.Character.transform.localPosition = Vector3.zero;
			character_.Character.transform.localRotation = Quaternion.Euler(Vector3.zero);
			character_.Character.transform.localScale = Vector3.one;
			character_.Character.gameObject.SetActive(true);

			// The Animator is fetched here rather than in Awake, so Update does nothing until
			// Setup has run.
			animator_ = this.GetComponent<Animator>();
			// The background is assigned before PrepareGlowScene, which reads it back through
			// BackGroundObject.
			BackGroundObject = background;

			// Galka and Tarutaru get their own execute states; every other tribe uses
			// "Execute_Default".
			if (character_.BuildingInformation.AvatarInfo.Tribe == (int)EnumDefine.TRIBE.GALKA) {
				ExecuteStateName = "Execute_Gal";
			} else if (character_.BuildingInformation.AvatarInfo.Tribe == (int)EnumDefine.TRIBE.TARUTARU) {
				ExecuteStateName = "Execute_Tar";
			} else {
				ExecuteStateName = "Execute_Default";
			}

			PrepareGlowScene();

			// Any effect in progress is dropped without calling its callback.
			is_effect_anim_ = false;
			animator_.Play("Idle");
			character_.Character.ActiveAnimator.Play("Idle");
		}

		public void BeginEffect(EquipmentTable.EquipmentData edata, System.Action callback = null)
		{
			var state_name = this.GetStateName(edata);
			// A callback from an earlier BeginEffect is replaced and will not run.
			complete_callback_ = callback;
			character_.Character.ActiveAnimator.Play(state_name);
			animator_.Play(ExecuteStateName);
			is_effect_anim_ = true;
		}

		/// <summary>
		/// Starts the effect with a state name given directly instead of equipment data.
		/// </summary>
		public void BeginEffect(string state_name, System.Action callback = null)
		{
			complete_callback_ = callback;
			character_.Character.ActiveAnimator.Play(state_name);
			animator_.Play(ExecuteStateName);
			is_effect_anim_ = true;
		}

		public string GetStateName(EquipmentTable.EquipmentData equipment_data)
		{
			string state_name = string.Empty;
			// For example, a BODY item gives "Armor", while a RING is absent from state_list_ and
			// becomes "Fig" in GetStateNameWepon.
			if(state_list_.TryGetValue((EnumDefine.EQUIPMENT_POS)equipment_data.EquipmentPosition, out state_name))
			{
				return state_name;
			}
			else
			{
				return this.GetStateNameWepon(equipment_data);
			}
		}
		
		public string GetStateNameWepon(EquipmentTable.EquipmentData equipment_data)
		{
			string state_name = string.Empty;

			switch(equipment_data.EquipmentPosition)
			{
			case (int)EnumDefine.EQUIPMENT_POS.RIGHT_HAND:
			case (int)EnumDefine.EQUIPMENT_POS.CENTER_HAND:
			case (int)EnumDefine.EQUIPMENT_POS.LEFT_HAND:
				// ModelType is read as a WEAPON_KIND_FLAG; a hand item whose kind is not in the
				// map breaks out and ends as Sword01.
				if(state_wepon_list_.TryGetValue((EnumDefine.WEAPON_KIND_FLAG)equipment_data.ModelType, out state_name))
				{
					return state_name;
				}
				break;
			case (int)EnumDefine.EQUIPMENT_POS.RING:
				return "Fig";

			case (int)EnumDefine.EQUIPMENT_POS.NECKLACE:
				return "Sword01";
			}

			// Positions handled nowhere else also get Sword01, so the result is never empty.
			return "Sword01";
		}
		
		public void IdleEffect()
		{
			this.is_effect_anim_ = false;
			animator_.Play("Idle");
			character_.Character.ActiveAnimator.Play("Idle");
			// Returning to idle this way does not call the completion callback.
			this.ClearGlowScene();
		}

		void CompleteEffect()
		{
			if (complete_callback_ != null)
			{
				complete_callback_();
			}
		}

		public Animator Animator { get { return animator_; } }
		public Camera Camera { get { return camera_; } }

		void OnDestroy()
		{
			this.ClearGlowScene();
			this.complete_callback_ = null;
		}

		public void PrepareGlowScene()
		{
			// With the game option off, no glow component is added, and ClearGlowScene later finds
			// postGlow_ null and does nothing.
			bool isEnable = CpPostGlow.IsGameOptionEnabled();
			if (!isEnable) return;
			
			postGlow_ = CpPostGlow.AddComponent(this.camera_.gameObject);
			GameObject playableCharacter = this.character_.Character.gameObject;
			GameObject background = this.BackGroundObject;
			// Rendering is switched off while objects are registered, and then enabled again only
			// for the player and background; enemies stay off.
			postGlow_.IsRenderEnemy = false;
			postGlow_.IsRenderPlayer = false;
			postGlow_.IsRenderBackground = false;
			postGlow_.AddPlayer(playableCharacter);
			postGlow_.AddBackground(background);
			
			postGlow_.IsRenderPlayer = true;
			postGlow_.IsRenderBackground = true;
		}

		public void ClearGlowScene()
		{
			if (this.postGlow_ != null)
			{
				this.postGlow_.IsRenderPlayer = false;
				this.postGlow_.IsRenderBackground = false;
				this.postGlow_.ClearAllPlayer();
				this.postGlow_.ClearAllBG();
				// Render targets are released and the component is disabled before it is destroyed
				// at the end of the frame.
				this.postGlow_.ReleaseRT();
				this.postGlow_.enabled = false;
				GameObject.Destroy(this.postGlow_);
				this.postGlow_ = null;
			}
		}
	}
}
