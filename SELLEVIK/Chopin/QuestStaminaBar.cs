/*
 * Shows the player's stamina as text and two fill bars, previewing how much a dungeon would use.
 * Create reuses a bar already on the parent or instantiates the prefab under it. SetUp then
 * subscribes to stamina changes so the display redraws each time stamina changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// クエスト画面のスタミナバー
	/// </summary>
	public class QuestStaminaBar : CpApplicationUIBase
	{
		private static string kPrefabPath = "UI/QuestEvent/QuestStaminaBar";

		private StaminaInfo user_stamina_info_;
		private int dungeon_stamina_consumption_;

		private IDisposable disposable_stamina_;

		private readonly Components components_ = new Components();

		private class Components : ITransformToClassBinder
		{
			public Text stamina;
			public Text stamina_max;
			public Image stamina_rate_bar;
			public Image stamina_consumption_rate_bar;
		}

		public static QuestStaminaBar Create(GameObject parent, StaminaInfo user_stamina_info, int dungeon_stamina_consumption = 0)
		{
			// An existing component is reset and enabled again rather than loading a second
			// prefab.
			var result = parent.GetComponent<QuestStaminaBar>();
			if(parent.GetComponent<QuestStaminaBar>() != null)
			{
				result.SetUp(user_stamina_info, dungeon_stamina_consumption);
				result.SetEnable(true);
				return result;
			}

			var resource = Resources.Load<GameObject>(kPrefabPath);
			var obj = GameObject.Instantiate(resource) as GameObject;
			obj.gameObject.name = resource.name;
			obj.transform.SetParent(parent.transform, false);
			// The component is added to parent itself, with the instantiated prefab as its child.
			result = parent.AddComponent<QuestStaminaBar>();
			result.SetUp(user_stamina_info, dungeon_stamina_consumption);
			result.SetEnable(true);
			return result;
		}

		public void SetEnable(bool is_enable)
		{
			this.gameObject.SetActive(is_enable);
		}

		private void SetUp(StaminaInfo user_stamina_info, int dungeon_stamina_consumption = 0)
		{
			user_stamina_info_ = user_stamina_info;
			dungeon_stamina_consumption_ = dungeon_stamina_consumption;
			
			if (components_.stamina == null)
			{
				components_.Bind(transform);
			}

			// Disposing the earlier subscription keeps one live subscription per bar, and AddTo
			// also disposes it when the GameObject is destroyed.
			if (disposable_stamina_ != null)
			{
				disposable_stamina_.Dispose();
			}
			
			disposable_stamina_ = user_stamina_info_.Stamina.Subscribe((stamina) => {
				UpdateStamina(user_stamina_info_);
			}).AddTo(gameObject);

		}

		/// <summary>
		/// The main bar shows the stamina left after the dungeon cost, and the second bar shows
		/// current stamina behind it, so the gap between them is the cost. Example: stamina 50, max
		/// 100 and cost 20 give 0.3 and 0.5; with cost 0 the second bar is hidden and the main bar
		/// shows 0.5.
		/// </summary>
		public void UpdateStamina(StaminaInfo user_stamina_info)
		{
			components_.stamina.text = user_stamina_info.Stamina.Value.ToString();
			components_.stamina_max.text = user_stamina_info.MaxStamina.ToString();
			
			// ゲームバーのゲージ
			components_.stamina_rate_bar.fillAmount = (user_stamina_info.Stamina.Value - dungeon_stamina_consumption_) / (float)user_stamina_info.MaxStamina;
			
			// ゲームバーのゲージ（消費スタミナ分）
			if (dungeon_stamina_consumption_ > 0)
			{
				components_.stamina_consumption_rate_bar.gameObject.SetActive(true);
				components_.stamina_consumption_rate_bar.fillAmount = user_stamina_info.Stamina.Value / (float)user_stamina_info.MaxStamina;
			} else {
				components_.stamina_consumption_rate_bar.gameObject.SetActive(false);
			}
		}
	}
}
