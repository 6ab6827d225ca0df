using UnityEngine;

namespace SELLEVIK.Chopin.Graphic
{
	/// <summary>
	/// エネミーキャラクター
	/// </summary>
	public class CpEnemyCharacter : CpCharacter
	{
		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="model">Model.</param>
		public static CpEnemyCharacter Create( CpModel model )
		{
			// Adds the character to the model's own object, so the model itself becomes the
			// character.
			return model.gameObject.AddComponent<CpEnemyCharacter>();
		}

		/// <summary>
		/// 現在のアニメーターコントローラを再設定する
		/// </summary>
		/// <param name="controller">Controller.</param>
		public override void SetAnimatorController( RuntimeAnimatorController controller )
		{
			// Applies the given controller, or reapplies the one already on the Animator when none is given, which reinitialises the overrider.
			base.SetAnimatorController( controller != null ? controller : ActiveAnimator.runtimeAnimatorController );
		}
	}
}
