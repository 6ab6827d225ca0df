/*
 * Builds and fills a stamina bar under a given parent object. Create either refreshes a
 * CpQuestNbStaminaBar already on the parent, or loads the prefab from Resources, parents a copy
 * under the parent and adds the component to the parent itself. That makes the component's
 * gameObject the parent, not the prefab copy. SetUp then runs Traverse to bind the named Text and
 * Image children, writes the current and maximum counts, and sizes the remaining-stamina bar and
 * the optional consumption bar. SetEnable switches the parent object's active state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 神獣スタミナバー
    /// </summary>
    /// @ingroup pages
    public class CpQuestNbStaminaBar : CpApplicationUIBase
    {
        /// <summary>
        /// Prefabのパス
        /// </summary>
        private static string kPrefabPath = "UI/QuestEvent/QuestNbStaminaBar";

        /// <summary>
        /// スタミナ表示コンポーネント
        /// </summary>
        private UnityEngine.UI.Text stamina_;
        private UnityEngine.UI.Text stamina_max_;
        private UnityEngine.UI.Image stamina_rate_bar_;

        /// <summary>
        /// スタミナ消費バー
        /// </summary>
        private UnityEngine.UI.Image stamina_consumption_rate_bar_;

        /// <summary>
        /// テキストコンポーネントの取得
        /// </summary>
        /// <param name="t">参照トランスフォーム</param>
        private void Traverse(Transform t)
        {
            // Binding runs once per component: once stamina_ is set, this call and every deeper
            // call return at once, so repeat SetUp calls skip the search. It also means that after
            // stamina_ is found, the subtrees of later children are not searched. The other named
            // objects must therefore be reached before that point or be siblings handled in the
            // same loop.
            if (stamina_ != null)
            {
                return;
            }

            foreach (Transform i in t)
            {
                switch (i.name)
                {
                    case "stamina":
                        stamina_ = i.GetComponent<UnityEngine.UI.Text>();
                        break;

                    case "stamina_max":
                        stamina_max_ = i.GetComponent<UnityEngine.UI.Text>();
                        break;

                    case "stamina_rate_bar":
                        stamina_rate_bar_ = i.GetComponent<UnityEngine.UI.Image>();
                        break;

                    //スタミナ消費バー
                    case "stamina_consumption_rate_bar":
                        stamina_consumption_rate_bar_ = i.GetComponent<UnityEngine.UI.Image>();
                        break;
                }
                // Depth-first: each child's name is matched before its own children are searched.
                Traverse(i);
            }
        }

        /// <summary>
        /// スタミナバーを作成する
        /// </summary>
        /// <param name="parent">配置先オブジェクト</param>
        /// <param name="user_stamina_info">ユーザーのスタミナ情報</param>
        /// <param name="dungeon_stamina_consumption">ダンジョンのスタミナ消費値</param>
        public static CpQuestNbStaminaBar Create(GameObject parent, CpUserStaminaInfo user_stamina_info, int dungeon_stamina_consumption = 0)
        {
            var result = parent.GetComponent<CpQuestNbStaminaBar>();
            // Reuse path: an existing bar only gets new values and is shown again, with no second
            // prefab copy.
            if (parent.GetComponent<CpQuestNbStaminaBar>() != null)
            {
                result.SetUp(user_stamina_info, dungeon_stamina_consumption);
                result.SetEnable(true);
                return result;
            }
            GameObject prefab = Resources.Load<GameObject>(kPrefabPath);
            GameObject instance = Instantiate(prefab);
            // Gives the copy the prefab's own name instead of the clone name Unity assigns.
            instance.gameObject.name = prefab.name;
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // new parent.
            instance.transform.SetParent(parent.transform, false);

            // The component sits on the parent, so Traverse from this.transform searches the
            // parent's whole subtree, including the copy just attached.
            result = parent.AddComponent<CpQuestNbStaminaBar>();
            result.SetUp(user_stamina_info, dungeon_stamina_consumption);
            result.SetEnable(true);

            return result;
        }

        /// <summary>
        /// 表示/非表示の切り替え
        /// </summary>
        /// <param name="is_enable">true:表示/false:非表示</param>
        public void SetEnable(bool is_enable)
        {
            this.gameObject.SetActive(is_enable);
        }

        /// <summary>
        /// スタミナ情報の設定
        /// </summary>
        /// <param name="user_stamina_info">ユーザーのスタミナ情報</param>
        /// <param name="dungeon_stamina_consumption">ダンジョンのスタミナ消費値</param>
        private void SetUp(CpUserStaminaInfo user_stamina_info, int dungeon_stamina_consumption = 0)
        {
            Traverse(this.transform);

            stamina_.text = user_stamina_info.StaminaCount.ToString();
            stamina_max_.text = user_stamina_info.StaminaCountMax.ToString();
            // The fill shows what is left after the dungeon cost. With 80 of 100 stamina and a
            // cost of 30, (80 - 30) / 100 = 0.5; with no cost it is simply 80 / 100 = 0.8. Image
            // keeps fillAmount between 0 and 1, so a cost above the current count shows an empty
            // bar.
            stamina_rate_bar_.fillAmount = ((float)user_stamina_info.StaminaCount - dungeon_stamina_consumption) / user_stamina_info.StaminaCountMax;

            //ダンジョンのスタミナ消費値があれば、スタミナ消費バーを表示
            if (dungeon_stamina_consumption > 0)
            {
                stamina_consumption_rate_bar_.gameObject.SetActive(true);
                // Behind the main bar this shows the full current amount, 0.8 in the example, so
                // the span from 0.5 to 0.8 marks the stamina the dungeon would use.
                stamina_consumption_rate_bar_.fillAmount = (float)user_stamina_info.StaminaCount / user_stamina_info.StaminaCountMax;
            }
            else
            {
                stamina_consumption_rate_bar_.gameObject.SetActive(false);
            }
        }
    }
}
