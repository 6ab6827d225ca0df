/*
 * Holds a serialized list of particle systems. Each one is stopped when the component is enabled,
 * and RequestPlayParticleEffect later plays them all together in list order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 登録したMonoBehaivorを, 外部ユーティリティに依存せずにアニメーションさせます.
	/// </summary>
	public class CpParticleSystemBinder : MonoBehaviour
	{
		/// <summary>
		/// 再生するparticleリスト
		/// </summary>
		[SerializeField]
		private List<ParticleSystem>		particle_system_list_;

		#region MonoBehaior

		/// <summary>
		/// 初期化.
		/// </summary>
		void OnEnable()
		{

			// 再生対象を停止しておく.
			foreach (var obj in particle_system_list_)
			{
				obj.Stop();
			}
		}
	
		/// <summary>
		/// 再生開始.
		/// </summary>
		public void RequestPlayParticleEffect()
		{
			for (var i = 0; i < particle_system_list_.Count; i++)
			{
				var particleSystem = particle_system_list_[i];
				particleSystem.Play();
			}
		}
	
		#endregion
	}
	
}
