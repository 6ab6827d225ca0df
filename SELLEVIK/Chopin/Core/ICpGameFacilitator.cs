/*
 * Runs scene transitions for a Unity game by keeping a stack of scene instances made from prefabs
 * loaded through Resources. StartScene, PushScene, PopScene and ChangeScene only enqueue a task.
 * Update runs one task at a time, and each task runs its work as a coroutine on this component.
 * Tasks that remove a scene resend the Destroy event every frame until the top scene reports
 * EnableDestroy. They then pop it, wait on OnAfterDestroyTopScene, and push the new instance.
 * Popped GameObjects are put on a garbage queue that LateUpdate destroys, so removal happens at
 * the end of the frame.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// An empty menu path keeps this class out of Unity's Add Component menu, so only concrete
	/// subclasses are added to objects.
	/// </summary>
	[AddComponentMenu("")]
	public abstract class ICpGameFacilitator : MonoBehaviour
	{
		/// <summary>
		/// Both ids are negative and reach the scene through the same int SendEvent path that the
		/// public SendEvent uses for caller event ids.
		/// </summary>
		public enum StateEvent
		{
			Resume = -1,
			Destroy = -2,
		}

		/// <summary>
		/// シーンスタック数.
		/// </summary>
		public int SceneStackCount
		{
			get { return scene_stack_.Count; }
		}

		/// <summary>
		/// シーンスタックが空かどうか調べます.
		/// </summary>
		public bool IsSceneStackEmpty
		{
			get { return SceneStackCount == 0; }
		}

		/// <summary>
		/// スタックの最上位にあるシーンを返します.
		/// なければnullを返します.
		/// </summary>

		public ICpScene TopScene
		{
			// Peek on an empty Stack throws, so the emptiness check is what lets this return null
			// instead.
			get { return IsSceneStackEmpty ? null : scene_stack_.Peek(); }
		}

		/// <summary>
		/// スタックの最上限にあるシーンクラスのクラス名を返します.
		/// </summary>
		public string StackTopSceneName
		{
			// Gives the runtime class name of the top scene, not the GameObject name that
			// CreateScene copies from the prefab.
			get { return IsSceneStackEmpty ? string.Empty : TopScene.GetType().Name; }
		}
		/// <summary>
		/// シーンスタックの内容を文字列で返します.
		/// </summary>

		public string DumpSceneStack
		{
			get { return GetDumpSceneStack(); }
		}

		#region MonoBehaviour methods.

		/// <summary>
		/// 初期化です.
		/// </summary>

		protected virtual void Awake()
		{
			// These collections exist only after Awake runs, so a subclass that overrides Awake
			// must call the base version before any scene call.
			task_queue_ = new Queue<ICpSceneLoadTask>();
			scene_stack_ = new Stack<ICpScene>();
			garbage_queue_ = new Queue<Object>();
		}

		/// <summary>
		/// 更新です.
		/// </summary>

		protected virtual void Update()
		{
			// 実行中のシーン切り替えタスクの更新.

			if (working_task_ != null)
			{
				// 実行中のタスクがある場合はさらに完了しているかを調べます.

				if (!working_task_.IsComplete)
				{
					// While a task is unfinished, no queued task may start, so at most one
					// transition runs at any time.
					working_task_.Update();
					return;
				}

				// タスクが完了しているのであればnullに.

				working_task_ = null;
			}

			// タスクがなければ何もしない.

			if (task_queue_.Count == 0)
			{
				return;
			}

			// タスクを実行.

			working_task_ = task_queue_.Dequeue();
			// A finished task is cleared and the next one starts in the same Update call, so
			// consecutive tasks are not separated by a frame.
			working_task_.Start();
		}

		/// <summary>
		/// LateUpdate runs after every Update and coroutine step of the frame, so a scene popped
		/// this frame is still alive while those steps run.
		/// </summary>
		private void LateUpdate()
		{
			// Objectを消去する.

			while (0 < garbage_queue_.Count)
			{
				// Unity's Destroy itself takes effect at the end of the frame, after this loop has
				// emptied the queue.
				Destroy(garbage_queue_.Dequeue());
			}
		}

		/// <summary>
		/// 終了時処理です.
		/// </summary>

		protected virtual void OnDestroy()
		{
			// シーンスタック内の全シーンを破棄します.

			DestroySceneAll();
		}

		#endregion // MonoBehaviour methods.

		#region Scene operation methods.

		/// <summary>
		/// スタックを起動してシーンを開始します.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="start_param"></param>

		public void StartScene(string name, object start_param = null)
		{
			// タスクをキューに入れる.

			task_queue_.Enqueue(new CpSceneStartLoadTask(this, name, start_param));
		}

		/// <summary>
		/// スタックを順次起動してシーンを開始します.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="start_param"></param>
		/// <param name="is_sleep"></param>

		public void PushScene(string name, object start_param, bool is_sleep = false)
		{
			// タスクをキューに入れる.

			task_queue_.Enqueue(new CpScenePushLoadTask(this, name, start_param, is_sleep));
		}

		/// <summary>
		/// シーン開始を順次停止してシーンを終了します.
		/// </summary>

		public void PopScene()
		{
			// タスクをキューに入れる.

			task_queue_.Enqueue(new CpScenePopTask(this));
		}

		/// <summary>
		/// シーンを変更します.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="start_param"></param>

		public void ChangeScene(string name, object start_param)
		{
			// タスクをキューに入れる.

			task_queue_.Enqueue(new CpSceneChangeLoadTask(this, name, start_param));
		}

		/// <summary>
		/// シーンにイベントを送信します.
		/// </summary>
		/// <param name="event_id"></param>
		/// <param name="param"></param>

		public void SendEvent(int event_id, object param)
		{
			// シーンが無ければ通知しない.

			if (IsSceneStackEmpty) { return; }

			// 最上位スタックにイべントを送る.

			TopScene.SendEvent(event_id, param);
		}

		#endregion // Scene methods.

		#region utility methods.

		/// <summary>
		/// スタック内にシーンが存在しているかを調べます.
		/// </summary>
		public bool IsSceneExists<Scene_T>() where Scene_T : ICpScene
		{
			// Enumerates the whole stack, including scenes a push has put to sleep, and not just
			// the top.
			foreach (var scene in scene_stack_)
			{
				if (scene is Scene_T)
				{
					return true;
				}
			}

			return false;
		}

		#endregion // utility methods.

		#region overrideable methods.

		/// <summary>
		/// For a name such as "Title" this returns "Scene/Title", a path relative to a Resources
		/// folder.
		/// </summary>
		protected virtual string GetSceneLoadPath(string name)
		{
			return string.Format("Scene/{0}", name);
		}

		/// <summary>
		/// シーンインスタンスを作成して初期値を設定します.
		/// </summary>
		/// <param name="scene_data"></param>
		/// <param name="start_param"></param>
		/// <returns></returns>

		protected virtual ICpScene CreateScene(GameObject scene_data, object start_param)
		{
			// シーンのインスタンスを作成します.

			GameObject scene_object = Instantiate(scene_data) as GameObject;

			// スクリプトへの参照です.

			ICpScene scene = scene_object.GetComponent(typeof(ICpScene)) as ICpScene;

			// スクリプトコンポーネントが見つからない場合は作成処理を中断します.

			if (scene == null)
			{
				// garbage に放り込みます.

				garbage_queue_.Enqueue(scene_object);

				throw new System.Exception(string.Format("Scene \"{0}\" not reference.", name));
			}

			// 本来のアセット名(末尾のCloneを除くため.

			scene_object.name = scene_data.name;

			// シーンスタックへの参照を設定します.

			scene.Temp_Facilitator = this;

			// スタート時に送られるパラメータです.

			scene.StartParameter = start_param;

			// インスタンスを返します.

			return scene;
		}

		/// <summary>
		/// シーンをスタックのトップに積みます.
		/// </summary>
		/// <param name="scene"></param>

		protected void PushTopScene(ICpScene scene)
		{
			// スタックに積みます.

			scene_stack_.Push(scene);
		}

		/// <summary>
		/// スタック に積んであるトップのシーンを破棄します.
		/// </summary>

		protected virtual void DestroyTopScene()
		{
			// スタックからポップします.

			ICpScene scene = scene_stack_.Pop();

			// シーンの削除は LateUpdate でやる.

			if (scene != null)
			{
				// The GameObject is queued instead of destroyed here, so the coroutine that called
				// this can keep running in the current frame.
				garbage_queue_.Enqueue(scene.GameObject);
			}
		}

		/// <summary>
		/// スタック に積んであるシーン全てを破棄します.
		/// </summary>

		protected void DestroySceneAll()
		{
			// A null entry or an already destroyed GameObject is skipped with a warning, so one
			// bad entry does not stop the others from being queued.
			while (!IsSceneStackEmpty)
			{
				// スタックからポップします.

				ICpScene scene = scene_stack_.Pop();
				if (scene == null)
				{
					CpDebug.LogWarning("scene is null.");
					continue;
				}

				// どういうわけか null になっていることがあるようなので, その対応.

				if (scene.GameObject == null)
				{
					// Unity's overloaded equality makes a destroyed GameObject compare equal to
					// null, which this check catches.
					CpDebug.LogWarning("scene.GameObject is null.");
					continue;
				}

				// LateUpdate で消す.

				garbage_queue_.Enqueue(scene.GameObject);
			}

			// このタイミングで停止中のスタックも消去する必要がある.

			ClearSceneStack();
		}

		/// <summary>
		/// シーンスタック をクリアします.
		/// </summary>

		protected void ClearSceneStack()
		{
			// スタック をクリアします.

			scene_stack_.Clear();
		}

		/// <summary>
		/// スタックの内容を出力してみます.
		/// </summary>
		protected string GetDumpSceneStack()
		{
			if (IsSceneStackEmpty)
			{
				return "Scene stack is empty.";
			}

			StringBuilder sb = new StringBuilder();

			sb.Append("===== Scene Stack Dump =====\n");
			// ToArray lists the top scene first: after pushing A and then B the array is [B, A].
			// The loop below therefore prints "1 : A" and then "0 : B", bottom first.
			ICpScene[] array = scene_stack_.ToArray();

			// 後ろからくる.

			for (int i = array.Length - 1; 0 <= i; --i)
			{
				sb.AppendFormat("{0} : {1}\n", i, array[i]);
			}

			return sb.ToString();
		}

		/// <summary>
		/// SceneLoadTaskが消去を完了した後の処理
		/// </summary>
		/// <param name="task_queue_count"></param>
		/// <returns></returns>
		protected virtual bool OnAfterDestroyTopScene(int task_queue_count)
		{
			// A subclass can return false to keep the running task waiting one more frame per
			// call. The argument is the number of queued tasks that have not started yet.
			return true;
		}
		#endregion // overrideable methods.

		#region private fields.

		/// <summary>
		/// The bottom of the stack is the oldest scene, and only the top receives events.
		/// </summary>
		Stack<ICpScene> scene_stack_;   // スタック.
		Queue<ICpSceneLoadTask> task_queue_;    // タスクキュー.
		/// <summary>
		/// Null whenever no task is running, which Update uses to decide whether to dequeue.
		/// </summary>
		ICpSceneLoadTask working_task_; // 実行中のタスク.
		Queue<Object> garbage_queue_;   // 消去の為に溜め込んでおく.

		#endregion

		#region internal members.
		/// <summary>
		/// Replaces only the top scene and leaves any scenes below it on the stack.
		/// </summary>
		internal class CpSceneChangeLoadTask : ICpSceneLoadTask
		{
			public CpSceneChangeLoadTask(ICpGameFacilitator facilitator, string scene_name, object start_param)
			{
				facilitator_ = facilitator;
				scene_name_ = scene_name;
				start_param_ = start_param;
			}

			public bool IsComplete
			{
				get { return is_complete_; }
			}

			/// <summary>
			/// タスクを開始します.
			/// </summary>
			public void Start()
			{
				facilitator_.StartCoroutine(LoadSequence());
			}

			/// <summary>
			/// タスクを更新します.
			/// </summary>
			public void Update()
			{
			}

			#region internal methods.

			/// <summary>
			/// The prefab is loaded before anything is removed, so a name that fails to load marks
			/// the task complete and leaves the stack untouched.
			/// </summary>
			System.Collections.IEnumerator LoadSequence()
			{
				// prefab をロードします.

				var scene_object = Resources.Load<GameObject>(
					facilitator_.GetSceneLoadPath(scene_name_));

				// 読み込みに失敗したら終了します.

				if (scene_object == null)
				{
					is_complete_ = true;
					yield break;
				}

				var top_scene = facilitator_.TopScene;

				// With no scene to replace, the new one is pushed at once, without the Destroy
				// handshake or the OnAfterDestroyTopScene hook.
				if (top_scene == null)
				{
					is_complete_ = true;
					facilitator_.PushTopScene(facilitator_.CreateScene(scene_object, start_param_));
					yield break;
				}

				// Destroyイベントを送る.

				top_scene.SendEvent((int)StateEvent.Destroy, null);
				// The scene always receives Destroy at least once, and gets it again every frame
				// until it sets EnableDestroy.
				yield return null;

				while (!top_scene.EnableDestroy)
				{
					// Destroyイベントを送る.

					top_scene.SendEvent((int)StateEvent.Destroy, null);
					yield return null;
				}

				// 現在実行中のシーンを破棄します.

				facilitator_.DestroyTopScene();

				// The hook is polled once per frame until it returns true, which holds the whole
				// task queue until then.
				while (!facilitator_.OnAfterDestroyTopScene(this.facilitator_.task_queue_.Count))
				{
					yield return null;
				}

				// 次のシーンを起動してスタック にプッシュします.

				// 完了フラグを立てます.

				is_complete_ = true;

				// The completion flag is set before this line, so even if CreateScene throws,
				// Update still sees the task as complete and moves on.
				facilitator_.PushTopScene(facilitator_.CreateScene(scene_object, start_param_));
			}

			#endregion

			#region private fields.

			ICpGameFacilitator facilitator_;

			string scene_name_;

			object start_param_;

			bool is_complete_;

			#endregion
		}
		/// <summary>
		/// スタックする概念無くシーンをPopして,次に起動するシーンに
		/// Resumeイベントを送信するタスクです.
		/// </summary>
		internal class CpScenePopTask : ICpSceneLoadTask
		{
			/// <param name="facilitator"></param>

			public CpScenePopTask(ICpGameFacilitator facilitator)
			{

				facilitator_ = facilitator;
			}

			public bool IsComplete
			{
				get { return is_complete_; }
			}

			/// <summary>
			/// タスクを開始します.
			/// </summary>
			public void Start()
			{
				// ロードシーケンスを起動します.

				facilitator_.StartCoroutine(LoadSequence());
			}

			/// <summary>
			/// タスクを更新します.
			/// </summary>
			public void Update()
			{
			}

			#region internal methods.

			/// <summary>
			/// On an empty stack the task only marks itself complete and changes nothing.
			/// </summary>
			System.Collections.IEnumerator LoadSequence()
			{
				// スタック が空かどうか調べます.

				if (facilitator_.IsSceneStackEmpty)
				{
					// 完了フラグを立てます.

					is_complete_ = true;
					yield break;
				}

				// 現在実行中のシーンを取得します.

				ICpScene scene = facilitator_.TopScene;

				// Destroyイベントを送る.

				scene.SendEvent((int)StateEvent.Destroy, null);
				yield return null;

				// Same handshake as the other tasks: the scene decides when it may be removed by
				// setting EnableDestroy.
				while (!scene.EnableDestroy)
				{
					// Destroyイベントを送る.

					scene.SendEvent((int)StateEvent.Destroy, null);
					yield return null;
				}

				// 現在実行中のシーンを破棄します.

				facilitator_.DestroyTopScene();

				while (!facilitator_.OnAfterDestroyTopScene(this.facilitator_.task_queue_.Count))
				{
					yield return null;
				}

				// シーンが残ってたらそのシーンにResumeイベント送る.

				if (!facilitator_.IsSceneStackEmpty)
				{
					scene = facilitator_.TopScene;

					// Resume is sent only when the newly exposed scene was inactive, which happens
					// after a push with is_sleep. An active scene gets no event.
					if (!scene.GameObject.activeSelf)
					{
						scene.GameObject.SetActive(true);

						scene.SendEvent((int)StateEvent.Resume, null);
					}
				}

				is_complete_ = true;
			}

			#endregion // internal methods.

			#region private fields.

			ICpGameFacilitator facilitator_;

			bool is_complete_;

			#endregion // private fields.


		}

		/// <summary>
		/// Sceneをスタックしていく
		/// </summary>
		internal class CpScenePushLoadTask : ICpSceneLoadTask
		{
			public CpScenePushLoadTask(ICpGameFacilitator facilitator, string scene_name, object start_param, bool is_sleep)
			{
				facilitator_ = facilitator;
				scene_name_ = scene_name;
				start_param_ = start_param;
				is_sleep_ = is_sleep;
			}
			public bool IsComplete
			{
				get { return is_complete_; }
			}

			/// <summary>
			/// タスクを開始します.
			/// </summary>
			public void Start()
			{
				facilitator_.StartCoroutine(LoadSequence());
			}

			/// <summary>
			/// タスクを更新します.
			/// </summary>
			public void Update()
			{
			}
			/// <summary>
			/// Pushing never sends Destroy to the current top and never waits, so the new scene
			/// appears in the same frame the task starts.
			/// </summary>
			System.Collections.IEnumerator LoadSequence()
			{
				// prefab をロードします.
				var scene_object = Resources.Load<GameObject>(
					facilitator_.GetSceneLoadPath(scene_name_));

				// 読み込みに失敗したら終了します.

				if (scene_object == null)
				{
					is_complete_ = true;
					yield break;
				}

				// スタック内にすでにシーンが起動している場合は無効化します.
				// 今のシーンのオブジェクトをポーズする.

				if (!facilitator_.IsSceneStackEmpty && is_sleep_)
				{
					// Without is_sleep the old top stays active and keeps running under the new
					// scene, although it no longer gets events.
					facilitator_.TopScene.GameObject.SetActive(false);
				}

				// 次のシーンを起動してスタックにプッシュします.

				is_complete_ = true;
				// As in the other tasks, the completion flag is set first, so a throw from
				// CreateScene does not block later tasks.
				facilitator_.PushTopScene(facilitator_.CreateScene(scene_object, start_param_));
			}
			private ICpGameFacilitator facilitator_;

			private string scene_name_;

			private object start_param_;

			private bool is_sleep_;

			private bool is_complete_;
		}

		/// <summary>
		/// Sceneを始めからやる奴
		/// </summary>
		internal class CpSceneStartLoadTask : ICpSceneLoadTask
		{
			public CpSceneStartLoadTask(ICpGameFacilitator facilitator, string scene_name, object start_param)
			{
				facilitator_ = facilitator;
				scene_name_ = scene_name;
				start_param_ = start_param;
			}

			public bool IsComplete
			{
				get { return is_complete_; }
			}

			/// <summary>
			/// タスクを開始します.
			/// </summary>
			public void Start()
			{
				// ロードシーケンスを起動します.

				facilitator_.StartCoroutine(LoadSequence());
			}

			/// <summary>
			/// タスクを更新します.
			/// </summary>
			public void Update()
			{
			}

			#region internal methods.

			/// <summary>
			/// Empties the whole stack one scene at a time, running the Destroy handshake for each
			/// scene, and then pushes the new scene as the only entry.
			/// </summary>
			System.Collections.IEnumerator LoadSequence()
			{
				// prefab をロードします.

				var scene_object = Resources.Load<GameObject>(
					facilitator_.GetSceneLoadPath(scene_name_));

				// 読み込みに失敗したら終了します.

				if (scene_object == null)
				{
					is_complete_ = true;
					yield break;
				}

				// 次のシーンを起動してスタックにプッシュします.

				// なぜか Enqueue は呼ばれるが OnAfterDestroyTopScene が呼ばれない場合があった.
				// だから, 処理を二フローに分けた.
				var run_destroy = false;

				// The stack is re-read after each pop. With scenes A and B this gives B its
				// handshake and pops it, then does the same for A.
				while (!facilitator_.IsSceneStackEmpty)
				{
					var top_scene = facilitator_.TopScene;

					// Destroyイベントを送る.

					top_scene.SendEvent((int)StateEvent.Destroy, null);
					yield return null;

					while (!top_scene.EnableDestroy)
					{
						// Destroyイベントを送る.

						top_scene.SendEvent((int)StateEvent.Destroy, null);
						yield return null;
					}

					// 現在実行中のシーンを破棄します.

					facilitator_.DestroyTopScene();

					// ※複合ブロックにするとバグるので分ける.

					run_destroy = true;
				}
				// The hook runs once after all scenes are gone, and not once per scene. It is
				// skipped when the stack was already empty.
				if (run_destroy)
				{
					while (!facilitator_.OnAfterDestroyTopScene(this.facilitator_.task_queue_.Count))
					{
						yield return null;
					}
				}

				// 次のシーンを起動してスタック にプッシュします.

				// 完了フラグを立てます.

				is_complete_ = true;

				facilitator_.PushTopScene(facilitator_.CreateScene(scene_object, start_param_));
			}

			#endregion

			#region private fields.

			ICpGameFacilitator facilitator_;

			string scene_name_;

			object start_param_;

			bool is_complete_;

			#endregion
		}

		/// <summary>
		/// Tasks must set IsComplete themselves. Update calls a task's Update only while IsComplete
		/// is false, and these tasks do their work in coroutines instead.
		/// </summary>
		private interface ICpSceneLoadTask
		{
			bool IsComplete { get; }

			void Start();
			void Update();
		}
		#endregion
	}
}
