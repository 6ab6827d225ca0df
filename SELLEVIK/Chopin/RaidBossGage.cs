using UnityEngine.UI;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// レイドボスのＨＰゲージ
	/// </summary>
	public class RaidBossGage
	{
		/// <summary>
		/// 制御用のコンポーネント
		/// </summary>
		private Component component_ = new Component();

		/// <summary>
		/// ターゲット
		/// </summary>
		public Transform Target { get; set; }

		/// <summary>
		/// レイドボスのHP最大値
		/// </summary>
		public long MaxHp { get; set; }

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="target">ターゲット</param>
		/// <param name="amount">表示割合</param>
		public void Initialize(Transform target, float amount = 1f)
		{
			// Binds the gauge image under target into component_ before SetAmount uses it, so
			// Initialize must run first.
			UnityExtensionMethod.Bind(component_, target.transform);
			Target = target;
			// The gauge starts hidden until SetEnable is called.
			Target.gameObject.SetActive(false);
			SetAmount(amount);
		}

		/// <summary>
		/// 表示をONにする
		/// </summary>
		public void SetEnable()
		{
			Target.gameObject.SetActive(true);
		}

		public void SetNowHp(long now)
		{
			// Multiplying by 1f makes the division floating point; MaxHp must be set and non-zero
			// before this is called.
			SetAmount(now / (MaxHp * 1f));
		}

		public void SetAmount(float amount)
		{
			component_.gage.fillAmount = amount;
		}


		/// <summary>
		/// レイドボスのゲージコンポーネント
		/// </summary>
		public class Component : ITransformToClassBinder
		{
			/// <summary>
			/// ゲージ
			/// </summary>
			public Image gage = null;
		}
	}
}
