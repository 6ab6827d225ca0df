using UnityEngine;
using UnityEngine.SceneManagement;

namespace SELLEVIK.Chopin.Script
{
	/// <summary>
	/// Engine helpers that the Lua module "Unity" (LuaBind_CpLuaUnity) exposes to scripts.
	/// </summary>
	public class CpLuaUnity
	{
		public static float GetRunningTime()
		{
			return Time.time;
		}

		public static float GetFrameTime()
		{
			return Time.deltaTime;
		}

		public static int GetFrameCount()
		{
			return Time.frameCount;
		}

		public static float GetPhysicsFrameTime()
		{
			return Time.fixedDeltaTime;
		}

		public static void GameStop()
		{
			Application.Quit();
		}

		/// <summary>
		/// Loads the scene; the active scene is loaded again only when is_force is set.
		/// </summary>
		public static void ChangeScene(string scene, bool is_force)
		{
			if (is_force || SceneManager.GetActiveScene().name != scene)
			{
				SceneManager.LoadScene(scene);
			}
		}

		public static void CleanMemory()
		{
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		}

		public static int[] GetScreenSize()
		{
			return new int[] { Screen.width, Screen.height };
		}
	}
}
