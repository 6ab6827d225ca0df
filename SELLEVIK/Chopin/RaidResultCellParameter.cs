/*
 * Binds a result cell's child parts under a target transform, shows the damage label only when
 * is_damage is true, and writes the number with group separators.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class RaidResultCellParameter
    {
        /// <summary>
        /// UI子パーツ
        /// </summary>
        public class Component : ITransformToClassBinder
        {
            public Transform label_dabage;
            public Text text;
            public Text text_guild;
        }

        /// <summary>
        /// UIコンパーネント
        /// </summary>
        private Component component_ = new Component();

        /// <summary>
        /// 初期化する
        /// </summary>
        public void Initialize(Transform target, bool is_damage, long param)
        {
            component_.Bind(target.transform);
            component_.label_dabage.gameObject.SetActive(is_damage);

            // For example, 1234567 becomes "1,234,567"; the separator follows the current culture.
            component_.text.text = string.Format("{0:#,0}", param);
        }
    }
}
