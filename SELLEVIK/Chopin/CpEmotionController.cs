/*
 * Shows emotion prefabs as UI objects, placed over a world position or at given UI coordinates.
 * Init stores the canvas and camera and starts an asynchronous load of every record in the emotion
 * master table; each result, success or failure, is stored by emotion id and counted, and
 * OnEmotionEvent reports InitComplete when the count reaches the number of records. Show and
 * ShowSetPosition then clone the loaded prefab, number each shown emotion with an increasing view
 * id, and keep it in emotion_stack_dic_ until Hide or Clear destroys it. Emotions shown with
 * position update are placed again every frame by Update.
 */
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// エモーション制御クラス
	/// </summary>
	public class CpEmotionController : MonoBehaviour, ICpResourceEventListener
	{
		public delegate void EmotionEvent(object sender, CpEvent event_object);

		/// <summary>
		/// エモーションEvent通知
		/// </summary>
		public event EmotionEvent OnEmotionEvent;

		[Tooltip("エモーションの配置場所")]
		[SerializeField]
		private GameObject emotion_location_ = null;
		/// <summary>
		/// 表示オフセット座標
		/// </summary>
		[SerializeField]
		private Vector2 offset_pos_ = new Vector2(0, 100);
		/// <summary> エモーションデータArray </summary>
		private ChatEmoTable.ChatEmoData[] emotion_data_array_;
		// 各種マネージャークラス
		private Camera camera_ = null;
		protected CpUICamera ui_camera_ = null;
		private CpCanvas canvas_ = null;
		private CpResourceManager resource_manager_ = null;
		/// <summary> （キャラ別）エモーションオブジェクトを格納しているDictionary </summary>
		private Dictionary<int, GameObject> emotion_container_dic_ = new Dictionary<int, GameObject>();
		/// <summary> エモーションを継続してWorld座標追跡させる場合はListへ格納します </summary>
		private List<CpEmotion> update_emotion_list_ = new List<CpEmotion>();
		/// <summary> 表示限界エモーションID </summary>
		private int emotion_view_id = 0;
		/// <summary>
		/// 表示限界エモーション数<br />
		/// こいつの数だけglobal.luaで表示&amp;削除を行います
		/// </summary>
		private Dictionary<int, CpEmotion> emotion_stack_dic_ = new Dictionary<int, CpEmotion>();
		/// <summary> ローディング完了カウンタ </summary>
		private int load_complete_counter_ = 0;

		//<summary>
		// Emotion情報構造体
		// </summary>
		public class CpEmotion
		{
			/// <summary>
			/// Holds the view id, clone and world position of one shown emotion; the world position
			/// is fixed at creation, so tracking follows that stored point.
			/// </summary>
			private int view_id_;			//ビューID
			private GameObject emotion_object_;	//Emotionのゲームオブジェクト
			//初期位置
			private Vector3 world_posiion_ = Vector3.zero;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public CpEmotion(int view_id, GameObject emotion_object, Vector3 world_posiion)
			{
				view_id_ = view_id;
				emotion_object_ = emotion_object;
				world_posiion_ = world_posiion;
			}

			/// <summary>
			/// エモーションの表示ID取得
			/// </summary>
			public int ViewID
			{
				get { return view_id_; }
			}

			/// <summary>
			/// エモーションのゲームオブジェクト取得
			/// </summary>
			public GameObject EmotionObject
			{
				get { return emotion_object_; }
			}

			/// <summary>
			/// 初期位置
			/// </summary>
			public Vector3 WorldPosition { get { return world_posiion_; } }
		}

		/// <summary>
		/// エモーションイベント
		/// </summary>
		public class CpEvent
		{
			/// <summary>
			/// イベント種別
			/// </summary>
			public enum CpEventType
			{
				None,
				InitComplete,
			}

			private CpEventType event_type_;

			public CpEvent(CpEventType event_type)
			{
				event_type_ = event_type;
			}

			/// <summary>
			/// イベント種別取得
			/// </summary>
			public CpEventType EventType { get { return event_type_; } }
		}

		/// <summary>
		/// エモーションの配置場所
		/// </summary>
		public GameObject EmotionLocation
		{
			set { emotion_location_ = value; }
			get { return emotion_location_; }
		}

		public Camera Camera { get { return camera_; } }
		public CpUICamera UICamera { set { ui_camera_ = value; } }

		/// <summary>
		/// 描画用キャンバス
		/// </summary>
		public CpCanvas Canvas
		{
			get
			{
				return canvas_;
			}
		}

		/// <summary>
		/// オフセット座標
		/// </summary>
		public Vector2 OffsetPos
		{
			set { offset_pos_ = value; }
			get { return offset_pos_; }
		}

		/// <summary>
		/// 起動時に呼ばれます
		/// </summary>
		private void Awake()
		{
			resource_manager_ = FindObjectOfType<CpResourceManager>();
		}

		/// <summary>
		/// 消滅寸前に呼ばれます
		/// </summary>
		private void OnDestroy()
		{
			// キャッシュを放んない！！
			canvas_ = null;
			camera_ = null;
			emotion_location_ = null;
			update_emotion_list_ = null;
			// The tracking list is set to null before Clear runs, which is why Clear checks it for
			// null.
			Clear();
		}

		/// <summary>
		/// 毎フレーム呼ばれます
		/// </summary>
		private void Update()
		{
			// World座標を追跡するエモーションの座標追跡
			for (int i = 0; i < update_emotion_list_.Count; i++)
			{
				var emotion = update_emotion_list_[i];
				var ui = WorldToUIPosition(emotion.WorldPosition);
				// World座標に追従させる
				emotion.EmotionObject.transform.GetComponent<RectTransform>().localPosition = new Vector3(ui.x + offset_pos_.x, ui.y + offset_pos_.y, ui.z);
			}
		}

		/// <summary>
		/// メインカメラ、背景キャンバスを渡すと初期化が完了します
		/// </summary>
		public void Init(CpCanvas canvas, Camera camera)
		{
			canvas_ = canvas;
			camera_ = camera;
			emotion_data_array_ = GetChatEmotionData();
			LoadAllEmotion();
		}

		/// <summary>
		/// エモーションを全てロードする
		/// </summary>
		private void LoadAllEmotion()
		{
			for (int i = 0; i < emotion_data_array_.Length; i++)
			{
				var data = emotion_data_array_[i];
				resource_manager_.LoadAsync<GameObject>(data.AssetbundlePath, data.ChatEmoId, this);
			}
		}

		/// <summary>
		/// エモーションの表示
		/// </summary>
		public CpEmotion Show(int emotion_id, Vector3 world_pos, bool is_position_update = false)
		{
			// The view id rises even when no object could be created, so ids are not reused and
			// the returned CpEmotion may hold a null object.
			emotion_view_id++;

			// エモーション表示ウィンドウを作成
			GameObject emotion_show_object = CreateEmotion(emotion_id);

			// 初期位置設定
			if (emotion_show_object != null)
			{
				emotion_show_object.name += "_" + emotion_view_id;
				emotion_show_object.transform.SetParent(emotion_location_.transform);
				emotion_show_object.SetActive(true);

				// World座標をUI座標に変換
				var ui = WorldToUIPosition(world_pos);
				emotion_show_object.transform.GetComponent<RectTransform>().localPosition = new Vector3(ui.x + offset_pos_.x, ui.y + offset_pos_.y, ui.z);

			}

			CpEmotion emotion = new CpEmotion(emotion_view_id, emotion_show_object, world_pos);

			// エモーションが複数表示できるように格納
			emotion_stack_dic_.Add(emotion_view_id, emotion);

			// Only emotions with a real object are tracked, since Update reads the object every
			// frame.
			if (is_position_update && emotion_show_object != null)
			{
				// World座標を追跡するエモーションをリストに格納
				update_emotion_list_.Add(emotion);
			}
			return emotion;

		}

		public CpEmotion ShowSetPosition(int emotion_id, Vector2 pos)
		{
			emotion_view_id++;

			// エモーション表示ウィンドウを作成
			GameObject emotion_show_object = CreateEmotion(emotion_id);

			// 初期位置設定
			if (emotion_show_object != null)
			{
				emotion_show_object.name += "_" + emotion_view_id;
				emotion_show_object.transform.SetParent(emotion_location_.transform);
				emotion_show_object.SetActive(true);

				// 指定のUI座標に配置
				emotion_show_object.transform.GetComponent<RectTransform>().localPosition = new Vector3(pos.x, pos.y, 0);

			}

			// This emotion is stored with a zero world position and is never added to the tracking
			// list.
			CpEmotion emotion = new CpEmotion(emotion_view_id, emotion_show_object, Vector3.zero);

			// エモーションが複数表示できるように格納
			emotion_stack_dic_.Add(emotion_view_id, emotion);

			return emotion;
		}

		/// <summary>
		/// エモーションの非表示
		/// </summary>
		public void Hide(int emotion_view_id)
		{
			// 該当するエモーション
			if (!emotion_stack_dic_.ContainsKey(emotion_view_id))
			{
				return;
			}
			// An unknown view id is ignored; otherwise the clone is hidden, destroyed and removed
			// from both the dictionary and the tracking list.
			var emotion = emotion_stack_dic_[emotion_view_id];
			if (emotion.EmotionObject != null)
			{
				emotion.EmotionObject.SetActive(false);
				Destroy(emotion.EmotionObject);
			}
			emotion_stack_dic_.Remove(emotion_view_id);
			update_emotion_list_.Remove(emotion);
		}

		/// <summary>
		/// エモーションを全て非表示にしてメモリを開放します
		/// </summary>
		public void Clear()
		{
			foreach (var item in emotion_stack_dic_)
			{
				if (item.Value.EmotionObject != null)
				{
					Destroy(item.Value.EmotionObject);
				}
			}
			// Both emotion_stack_dic_ and the tracking list are cleared here.
			emotion_stack_dic_.Clear();
			if (update_emotion_list_ != null)
			{
				update_emotion_list_.Clear();
			}
		}

		/// <summary>
		/// （内部限定メソッド）：エモーションを作成
		/// </summary>
		private GameObject CreateEmotion(int emotion_id)
		{
			// Returns null when the id has not finished loading yet, or when its load failed,
			// since a failure stores null.
			if (!emotion_container_dic_.ContainsKey(emotion_id))
			{
				return null;
			}
			var obj = emotion_container_dic_[emotion_id];

			var emotion = (GameObject)null;
			// エモーションを実態化する
			if (obj != null)
			{
				emotion = Instantiate(emotion_container_dic_[emotion_id]);
				emotion.name = "Emotion_" + emotion_id.ToString();
				emotion.SetActive(false);
				// The clone is created inactive and added to the canvas; the caller activates it
				// after parenting and placing it.
				canvas_.AddUI(emotion.gameObject);
			}
			return emotion;
		}

		/// <summary>
		/// (内部限定メソッド)：エモーションのマスターデータを取得
		/// </summary>
		private ChatEmoTable.ChatEmoData[] GetChatEmotionData()
		{
			return ChatEmoTablePeer.GetRecords();
		}

		private void CountLoadComplete()
		{
			// Successes and failures both count; e.g. with 12 records, the twelfth callback raises
			// InitComplete once.
			if (++load_complete_counter_ == emotion_data_array_.Length)
			{
				if (null != OnEmotionEvent)
				{
					OnEmotionEvent(this, new CpEvent(CpEvent.CpEventType.InitComplete));
				}
			}
		}

		/// <summary>
		/// World座標からUI座標に変換する
		/// </summary>
		protected virtual Vector3 WorldToUIPosition(Vector3 world_pos)
		{
			var screen = Vector2.zero;
			// The world point goes to screen space through the main camera, then into
			// emotion_location_'s local space through the UI camera if one is set, otherwise
			// through the main camera.
			var screen2 = RectTransformUtility.WorldToScreenPoint(camera_, world_pos);
			RectTransformUtility.ScreenPointToLocalPointInRectangle(emotion_location_.GetComponent<RectTransform>(), screen2, ui_camera_ != null ? ui_camera_.UICamera : Camera, out screen);
			return new Vector3(screen.x, screen.y, 0);
		}

		#region ICpResourceEventListener
		/// <summary>
		/// リソースのロードに成功した場合に呼ばれます
		/// </summary>
		/// <param name="resource">リソースオブジェクト</param>
		/// <param name="user_data">ユーザーデータ</param>
		public void OnResourceLoadSuccess(object resource, object user_data)
		{
			int emotion_id = (int)user_data;
			// user_data carries the emotion id given to LoadAsync; a resource that is not a
			// GameObject is stored as null.
			emotion_container_dic_.Add(emotion_id, resource as GameObject);
			CountLoadComplete();
		}

		/// <summary>
		/// リソースの読込に失敗した場合に呼ばれます。
		/// </summary>
		/// <param name="uri">URI</param>
		/// <param name="user_data">ユーザーデータ</param>
		public void OnResourceLoadFailed(string uri, object user_data)
		{
			int emotion_id = (int)user_data;
			// A failed id still gets a null entry, so it counts toward completion and
			// CreateEmotion returns null for it.
			emotion_container_dic_.Add(emotion_id, null);
			CountLoadComplete();
		}
		#endregion

	}
}
