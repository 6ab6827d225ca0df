/*
 * Builds and updates a tutorial overlay with three parts: a dark mask prefab chosen by tutorial
 * number, an optional face window whose text and height come from a Lua script, and optional scene
 * objects temporarily moved above the mask. InitStateTableImpl_ builds the overlay once from the
 * start ParamData. ChangeTutorialNo later reshapes it for new ParamData and reuses the mask when
 * the tutorial number is unchanged. tutorial_back_, tutorial_face_ and current_param_ carry the
 * state between these two paths. ReturnForegroundObjects undoes SetForegroudObjects by putting
 * each moved object back under its recorded parent at its recorded sibling index.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Script;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルマスク用のFSMです。
	/// 任意の場所にこのシーンをインスタンシェートし、チュートリアルマスク処理をする事もできます。
	/// </summary>
	public class CpTutorialMaskFsm : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// Bundle of settings for one tutorial step, passed either as StartParameter or to
		/// ChangeTutorialNo. Every value is fixed in the constructor and is read-only from outside.
		/// </summary>
		public class ParamData
		{
			/// <summary>
			/// With only a number given, the defaults are: face window shown, no callback, button
			/// enabled, text taken from Lua, no extra image, no back cover and no foreground
			/// objects.
			/// </summary>
			public ParamData(int tutorial_no, bool enable_face_window = true, Action button_callback = null, bool is_button_interactable = true, string override_words_text = null, Action<CpTutorialMaskBack> on_ready_callback = null, string image_path = null, bool is_back_cover = false, GameObject[] foregroudn_objects = null)
			{
				tutorial_no_ = tutorial_no;
				enable_face_window_ = enable_face_window;
				button_callback_ = button_callback;
				is_button_interactable_ = is_button_interactable;
				override_words_text_ = override_words_text;
				OnReady = on_ready_callback;
				ImagePath = image_path;
				IsBackCover = is_back_cover;
				ForegroundObjects = foregroudn_objects;
			}

			private int tutorial_no_;
			private bool enable_face_window_;
			private Action button_callback_;
			private bool is_button_interactable_;
			private string override_words_text_;

			public int GetTutorialNo { get { return tutorial_no_; } }
			public bool GetEnableFaceWidnow { get { return enable_face_window_; } }
			public Action GetButtonCallback { get { return button_callback_; } }
			public bool IsButtonInteractable { get { return is_button_interactable_; } }
			public string OverrideWordsText { get { return override_words_text_; } }
			public Action<CpTutorialMaskBack> OnReady { get; private set; }
			public string ImagePath { get; private set; }
			public bool IsBackCover { get; private set; }
			public GameObject[] ForegroundObjects { get; private set; }
		}

		/// <summary>
		/// Records an object's parent and sibling index at construction, which must happen before
		/// the object is reparented, so that ReturnForegroundObjects can restore both; obj must not
		/// be null because its transform is read here.
		/// </summary>
		public class ForegroundObject
		{
			public ForegroundObject(GameObject obj)
			{
				GameObject = obj;
				Parent = GameObject.transform.parent;
				SiblingIndex = GameObject.transform.GetSiblingIndex();
			}

			public GameObject GameObject { get; private set; }
			public Transform Parent { get; private set; }
			public int SiblingIndex { get; private set; }
		}

		/// <summary>
		/// These values are compared as ints in GetBlackMask alongside literal cases such as 17 and
		/// 225. A new member must not equal one of those literals, or the switch would get
		/// duplicate case labels.
		/// </summary>
		public enum TutorialNo
		{
			PAGE_8_2 = 100,
			PAGE_13_1 = 101,
			PAGE_13_2 = 102,
			PAGE_14_1 = 103,
			PAGE_15_2 = 104,
			PAGE_16_1 = 105,
			PAGE_17_2 = 106,
			PAGE_18_1 = 107,
			PAGE_18_2 = 108,
			PAGE_19_1 = 109,
			PAGE_19_2 = 110,
			PAGE_20_2 = 111,
			PAGE_21_1 = 112,
			V2_PAGE_26_1 = 113,
			V2_PAGE_12_1 = 114,
			V2_PAGE_15_1 = 115,
			V2_PAGE_15_2 = 116,
			V2_PAGE_19_1 = 117,
			V2_PAGE_19_2 = 118,
			V2_PAGE_21_2 = 119,
			V2_PAGE_22_1 = 120,
			V2_PAGE_22_2 = 121,
			V2_PAGE_24_1 = 122,
			V2_PAGE_25_1 = 123,
			V2_PAGE_25_2 = 124,
			V2_PAGE_25_3 = 125,
			V2_PAGE_25_4 = 126,
			V2_JOB_QUE_AREA_SELECT = 127,
			V2_JOB_QUE_DUNGEON_SELECT = 128,
			V2_JOB_QUE_FIELD = 129,
			V2_HOME_THIRD = 130,
			V2_CANGE_ABILITY_1 = 131,
			V2_CANGE_ABILITY_2 = 132,
			V2_CANGE_ABILITY_3 = 133,
			V2_SELECT_ABILITY_1 = 134,
			V2_SELECT_ABILITY_2 = 135,
			PAGE_16_2 = 136,
		}
		/// <summary>
		/// Template for the face window; it is instantiated at most once per FSM, and the copy is
		/// kept in tutorial_face_.
		/// </summary>
		[SerializeField]
		CpTutorialMaskFaceWindow prefab_tutorial_Face_;

		CpTutorialMaskFaceWindow tutorial_face_;
		CpTutorialMaskBack tutorial_back_;
		ParamData start_param_;
		/// <summary>
		/// The latest ParamData applied. ChangeTutorialNo compares its tutorial number to decide
		/// whether the mask can be kept.
		/// </summary>
		ParamData current_param_;

		[SerializeField]
		GameObject back_cover_;

		[SerializeField]
		GameObject foreground_container_;
		/// <summary>
		/// Stays null while nothing is reparented; it is created on the first SetForegroudObjects
		/// call and set back to null by ReturnForegroundObjects.
		/// </summary>
		List<ForegroundObject> foreground_object_list_;

		/// <summary>
		/// The mask prefabs chosen by GetBlackMask. Each one must be assigned for any number that
		/// maps to it, because .gameObject is read with no null check.
		/// </summary>
		[SerializeField]
		private CpTutorialMaskBack prefab_black_17_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_21_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_22_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_225_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_23_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_27_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_28_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_30_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_32_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_33_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_34_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_35_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_36_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_43_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_44_;
		/// <summary>
		/// Fallback mask for any tutorial number that GetBlackMask does not list.
		/// </summary>
		[SerializeField]
		private CpTutorialMaskBack prefab_black_00_;

		//追加
		[SerializeField]
		private CpTutorialMaskBack prefab_black_16_2_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_18_1_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_18_2_;		
		[SerializeField]
		private CpTutorialMaskBack prefab_black_19_1_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_19_2_;    
		[SerializeField]
		private CpTutorialMaskBack prefab_black_v2_26_1_;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_v2_5g;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_v2_7e1;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_v2_7e2;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_v2_8b;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_v2_8b2;
		[SerializeField]
		private CpTutorialMaskBack prefab_black_v2_8b3;

		/// <summary>
		/// Adds no states. If StartParameter is not a ParamData, the method returns without
		/// building anything, and current_param_ stays null.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			// 初回パラメータにより背景マスクプレハブとフェイスプレハブを生成
			start_param_ = StartParameter as ParamData;
			current_param_ = start_param_;
			if (start_param_ == null) { return; }

			if (GetBlackMask(start_param_.GetTutorialNo) != null)
			{
				tutorial_back_ = CreateBackMask(start_param_.GetTutorialNo, start_param_.GetButtonCallback,
				                                                                start_param_.IsButtonInteractable,
																				start_param_.IsBackCover,
																				start_param_.ForegroundObjects);
			}

			if (start_param_.GetEnableFaceWidnow)
			{
				// The face window is placed and filled before OnReady runs, so the callback sees
				// the finished overlay.
				tutorial_face_ = Instantiate(prefab_tutorial_Face_.gameObject).GetComponent<CpTutorialMaskFaceWindow>();
				AddForeGroundCanvas(tutorial_face_);
				tutorial_face_.transform.localPosition = LuaCallGetKuriruraPosition(start_param_.GetTutorialNo, tutorial_face_.transform.localPosition);
				if (start_param_.OverrideWordsText == null)
				{
					// Fetching the text from Lua can also send a progress request; see
					// LuaCallGetTutorialString.
					tutorial_face_.SetText(LuaCallGetTutorialString(start_param_.GetTutorialNo));
				}
				else
				{
					tutorial_face_.SetText(start_param_.OverrideWordsText);
				}
			}

			if (start_param_.OnReady != null)
			{
				// OnReady receives the mask so the caller can adjust it, for example its sibling
				// order or active state.
				start_param_.OnReady(tutorial_back_);
			}
		}

		/// <summary>
		/// A single switch maps both plain numbers and TutorialNo values to a prefab, and several
		/// numbers share one. V2_PAGE_24_1 (122) and PAGE_18_2 (108) both return
		/// prefab_black_18_2_, and V2_PAGE_25_1 to V2_PAGE_25_4 (123 to 126) all return
		/// prefab_black_v2_5g. An unlisted value such as PAGE_8_2 (100) falls through to
		/// prefab_black_00_.
		/// </summary>
		private GameObject GetBlackMask(int tutorialNo)
		{
			switch (tutorialNo)
			{
				case 17:
				    return prefab_black_17_.gameObject;
				case 21:
				    return prefab_black_21_.gameObject;
				case 22:
				    return prefab_black_22_.gameObject;
				case 225:
				    return prefab_black_225_.gameObject;
				case 23:
				    return prefab_black_23_.gameObject;
				case 27:
				    return prefab_black_27_.gameObject;
				case 28:
					return prefab_black_28_.gameObject;
				case 30:
					return prefab_black_30_.gameObject;
				case 32:
					return prefab_black_32_.gameObject;
				case 33:
					return prefab_black_33_.gameObject;
				case 34:
					return prefab_black_34_.gameObject;
				case 35:
					return prefab_black_35_.gameObject;
				case 36:
					return prefab_black_36_.gameObject;
				case 43:
					return prefab_black_43_.gameObject;
				case 44:
					return prefab_black_44_.gameObject;

				case (int)TutorialNo.PAGE_16_2:
					return prefab_black_16_2_.gameObject;
				case (int)TutorialNo.PAGE_18_1:
				     return prefab_black_18_1_.gameObject;
				case (int)TutorialNo.V2_PAGE_24_1:
				case (int)TutorialNo.PAGE_18_2:
				     return prefab_black_18_2_.gameObject;
				case (int)TutorialNo.PAGE_19_1:
				     return prefab_black_19_1_.gameObject;
				case (int)TutorialNo.PAGE_19_2:
				     return prefab_black_19_2_.gameObject;
				case (int)TutorialNo.V2_PAGE_26_1:
					return prefab_black_v2_26_1_.gameObject;

				case (int)TutorialNo.V2_PAGE_25_1:
				case (int)TutorialNo.V2_PAGE_25_2:
				case (int)TutorialNo.V2_PAGE_25_3:
				case (int)TutorialNo.V2_PAGE_25_4:
					return prefab_black_v2_5g.gameObject;
				case (int)TutorialNo.V2_JOB_QUE_AREA_SELECT:
					return prefab_black_v2_7e1.gameObject;
				case (int)TutorialNo.V2_JOB_QUE_DUNGEON_SELECT:
					return prefab_black_v2_7e2.gameObject;
				case (int)TutorialNo.V2_CANGE_ABILITY_2:
					return prefab_black_v2_8b.gameObject;
				case (int)TutorialNo.V2_SELECT_ABILITY_1:
					return prefab_black_v2_8b2.gameObject;
				case (int)TutorialNo.V2_SELECT_ABILITY_2:
					return prefab_black_v2_8b3.gameObject;
				    
				default:
				    return prefab_black_00_.gameObject;
			}
		}

		/// <summary>
		/// Instantiates the chosen mask and wires it to this FSM and the callback. When requested
		/// and assigned, the shared back cover is added after the mask. Foreground objects are
		/// moved only when an array is given.
		/// </summary>
		private CpTutorialMaskBack CreateBackMask(int tutorial_no, Action button_callback, bool is_button_interactable,
												bool is_back_cover, GameObject[] foreground_objects)
		{
			// マスクと指示画像準備
			var d = Instantiate(GetBlackMask(tutorial_no)).GetComponent<CpTutorialMaskBack>();
			// Setting the FSM lets the mask's click handler play the OK sound through PlaySE.
			d.TutorialFsm = this;
			d.ButtonCallback = button_callback;
			d.SetInteractable(is_button_interactable);
			AddForeGroundCanvas(d);
			if (back_cover_ != null && is_back_cover)
			{
				AddForeGroundCanvas(back_cover_);
			}
			if (foreground_objects != null)
			{
				SetForegroudObjects(foreground_objects);
			}

			return d;
		}
		
		/// <summary>
		/// Sends a progress request and ignores the response. end_flag is always 0 here, and t_no
		/// comes from the client's version constant.
		/// </summary>
		private void SendTutorialProgress(TutorialProgress progress)
		{
			GenericClient<TutorialProgressRequest, TutorialProgressResponse>.DoRequest(
			request => 
			{ 
				request.t_no = CpTutorialProgressClient.kTutorialVersion;
				request.step = (int)progress;
				request.end_flag = 0; 
			}, 
			response => { }, true);
		}

		/// <summary>
		/// Returns the first Lua return value cast to string. It returns string.Empty when the
		/// script file fails to load. If the file loads but the call fails, result[0] stays null,
		/// so null is returned.
		/// </summary>
		private string LuaCallGetTutorialString(int tutorialNo)
		{
			var result = LuaCallGetResult(tutorialNo, "GetTutorialString");
			if (result != null)
			{
				// 文言を取得したところで加算している理由は
				// アプリ側でのチュートリアル進行処理と実機上でのチュートリアル文言の表示が紐づいているため
				// 表示位置を特定することで、当該アプリケーションの対象チュートリアルを進行済ステータスへ変更する
				switch (tutorialNo)
				{
					// Every time the text is fetched for 30, 33 or 34, a progress request is sent,
					// including on repeat fetches of the same number.
					case 30:
				    	SendTutorialProgress(TutorialProgress.JobSelect);
					break;
					case 33:
				    	SendTutorialProgress(TutorialProgress.JobSelectEnd);
					break;
					case 34:
				    	SendTutorialProgress(TutorialProgress.Osusume);
					break;
				}
				return (string)result[0];
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Lua returns a fraction of the canvas height, which is turned into a local y measured
		/// from the canvas centre; x and z are kept from baseLocalPos. For example, a fraction of
		/// 0.25 on a 1920-high canvas gives 0.25 × 1920 − 960 = −480. If the script fails to load,
		/// the result is Vector3.zero rather than baseLocalPos.
		/// </summary>
		private Vector3 LuaCallGetKuriruraPosition(int tutorialNo, Vector3 baseLocalPos)
		{
			var result = LuaCallGetResult(tutorialNo, "GetTutorialKuriruraYPercent");
			if (result != null)
			{
				var ret = baseLocalPos;
				ret.y = Convert.ToSingle(result[0]) * GetForeGroundCanvas().Size.y - GetForeGroundCanvas().Size.y * 0.5f;
				return ret;
			}
			return Vector3.zero;
		}

		/// <summary>
		/// Each call creates a fresh sandbox, stores it in lua_sandbox_ and reloads
		/// tutorial_string.lua before calling luaMethod with the tutorial number. It returns null
		/// only when the file fails to load. A failed function call is logged, but the one-slot
		/// result array is still returned.
		/// </summary>
		private object[] LuaCallGetResult(int tutorialNo, string luaMethod)
		{
			// Lua演算
			var engine = GetScriptEngine();
			lua_sandbox_ = engine.GetNewSandbox();
			if (!lua_sandbox_.DoFile("Tutorial/tutorial_string.lua", null))
			{
				engine.LogError(lua_sandbox_.LastErrorMessage);
			}
			else
			{

				var args = new object[] { tutorialNo };
				var result = new object[1];

				if (!lua_sandbox_.CallLuaFunction(luaMethod, result, args))
				{
					GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
				}
				return result;
			}

			return null;
		}

		/// <summary>
		/// With the callback cleared, a click on the mask neither plays the sound nor calls
		/// anything.
		/// </summary>
		public void RemoveCallback()
		{
			if (tutorial_back_ != null)
			{
				tutorial_back_.ButtonCallback = null;
			}
		}

		/// <summary>
		/// When the number matches current_param_, the existing mask is kept and only its callback
		/// and interactable state are replaced; the new back-cover and foreground settings are not
		/// applied. When the number differs, the mask is destroyed and rebuilt, but only if a mask
		/// already exists.
		/// </summary>
		public void ChangeTutorialNo(ParamData param, bool isFaceAnimation = true)
		{
			if (param == null) { return; }

			if (current_param_ != null && current_param_.GetTutorialNo == param.GetTutorialNo)
			{
				// This path dereferences tutorial_back_, so a mask must have been built at start.
				tutorial_back_.ButtonCallback = param.GetButtonCallback;
				SetButtonInteractable(param.IsButtonInteractable);
			}
			else
			{
				if (tutorial_back_ != null && tutorial_back_.gameObject != null)
				{
					Destroy(tutorial_back_.gameObject);
					tutorial_back_ = CreateBackMask(param.GetTutorialNo, param.GetButtonCallback,
														param.IsButtonInteractable, param.IsBackCover,
													param.ForegroundObjects);
				}
			}
			// Updated even when nothing was rebuilt, so the next call compares against this step.
			current_param_ = param;

			if (tutorial_face_ != null)
			{
				// Shows or hides an existing face window to match this step before it is refilled
				// below.
				tutorial_face_.gameObject.SetActive(param.GetEnableFaceWidnow);
			}

			if (param.GetEnableFaceWidnow && tutorial_face_ == null)
			{
				tutorial_face_ = Instantiate(prefab_tutorial_Face_.gameObject).GetComponent<CpTutorialMaskFaceWindow>();
				AddForeGroundCanvas(tutorial_face_);
			}

			if (param.GetEnableFaceWidnow && tutorial_face_ != null)
			{
				if (isFaceAnimation)
				{
					// 演出としてフェイスウィンドウを下げてから、文字を変えて、アニメーション再生
					var anim = tutorial_face_.gameObject.GetComponentInChildren<Animator>(); 
					// Restarts the "Open" state on layer 0 from time 0 so that each step replays
					// the entrance.
					anim.Play("Open", 0, 0f);
				}

				// Places the face window directly after the mask in sibling order, then reorders
				// the canvas. This requires tutorial_back_ to exist.
				tutorial_face_.GetComponent<RectTransform>().SetSiblingIndex(tutorial_back_.GetComponent<RectTransform>().GetSiblingIndex() + 1);
				GetForeGroundCanvas().ReorderUI();
				tutorial_face_.transform.localPosition = LuaCallGetKuriruraPosition(param.GetTutorialNo, tutorial_face_.transform.localPosition);
				if (param.OverrideWordsText == null)
				{
					tutorial_face_.SetText(LuaCallGetTutorialString(param.GetTutorialNo));
				}
				else
				{
					tutorial_face_.SetText(param.OverrideWordsText);
				}
				// A null or empty path closes the extra image through the animator's "ability"
				// flag, so an image from a previous step does not linger.
				if (!string.IsNullOrEmpty(param.ImagePath))
				{
					tutorial_face_.OpenAdditionalImage(param.ImagePath);
				}
				else
				{
					tutorial_face_.CloseAdditionalImage();
				}
			}

			if (param.OnReady != null)
			{
				param.OnReady(tutorial_back_);
			}
		}


		/// <summary>
		/// ボタンを押せるか設定をします。
		/// </summary>
		public void SetButtonInteractable(bool _flag)
		{
			tutorial_back_.SetInteractable(_flag);
		}

		/// <summary>
		/// The container is added to the foreground canvas on every call. Each object's parent and
		/// index are recorded before it moves, and worldPositionStays true keeps its on-screen
		/// position. Repeated calls append to the same list.
		/// </summary>
		public void SetForegroudObjects(GameObject[] foregroud_objects)
		{
			AddForeGroundCanvas(foreground_container_);

			if (foreground_object_list_ == null)
			{
				foreground_object_list_ = new List<ForegroundObject>();
			}

			foreach (var a in foregroud_objects)
			{
				var d = new ForegroundObject(a);
				foreground_object_list_.Add(d);
				a.transform.SetParent(foreground_container_.transform, true);
			}
		}

		/// <summary>
		/// Restores objects in reverse order so that the recorded indices line up. For example,
		/// suppose a parent holds [X, A, B]. A is recorded at index 1 and moved, leaving [X, B];
		/// then B is recorded at index 1 and moved, leaving [X]. Restoring B first gives [X, B],
		/// and restoring A at index 1 then gives [X, A, B].
		/// </summary>
		public void ReturnForegroundObjects()
		{
			if (foreground_object_list_ == null)
			{
				return;
			}

			int index = foreground_object_list_.Count;
			for (int i = 0; i < index; ++i)
			{
				var d = foreground_object_list_[index - i - 1];
				d.GameObject.transform.SetParent(d.Parent.transform);
				d.GameObject.transform.SetSiblingIndex(d.SiblingIndex);
				// Each pass reads the element that is currently last, so removing it keeps the
				// next read index valid.
				foreground_object_list_.Remove(d);
			}
			foreground_object_list_ = null;
			// Detaches the container from its parent once every object is back in place.
			foreground_container_.transform.SetParent(null);
		}

		/// <summary>
		/// Affects only the mask; the face window keeps its own active state.
		/// </summary>
		public void SetActiveMask(bool isActive)
		{
			if (tutorial_back_ != null)
			{
				tutorial_back_.gameObject.SetActive(isActive);
			}
		}

		/// <summary>
		/// Requires tutorial_back_ to exist; it is dereferenced without a check.
		/// </summary>
		public void SetSibling(int _index)
		{
			tutorial_back_.GetComponent<RectTransform>().SetSiblingIndex(_index);
		}
	}
}
