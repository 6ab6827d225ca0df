/*
 * Shows a boss's name, the current hate target's name and a rotating set of status-ailment icons.
 * SetUp fills the name and creates the ailment list, so it must run before any add or remove call.
 * The ailment ids are split into groups the size of the icon array. Each Update adds the elapsed
 * time and, once the interval passes, moves to the next group, wrapping to group 0 after the last.
 * Only each icon's active state changes: an icon is on when its slot in the current group has an
 * ailment id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    public class CpBattleCharacterData : ICpUIBase
    {

        /// <summary>
        /// ボス戦用UI
        /// </summary>
        [Tooltip("モンスター名を表示するTextオブジェクトを指定")]
        [SerializeField]
        Text monster_name_label;

        [Tooltip("ヘイトターゲットの名前を表示するTextオブジェクトを指定")]
        [SerializeField]
        Text hate_target_name_label;

        [Tooltip("ステータスアイコン表示するImageオブジェクトを 配列で指定")]
        [SerializeField]
        Image[] abnormal_stat_icons;

        /// <summary>
        /// Ailment ids in the order they were added, without duplicates; null until SetUp, so
        /// Update does nothing before then.
        /// </summary>
        List<int> abnormal_ids;

        [Tooltip("状態異常アイコンを切り替える間隔")]
        [SerializeField]
        float change_stat_icon_interval_sec = 1f;

        /// <summary>
        /// Seconds accumulated since the last group switch; set back to 0 each time the group
        /// changes.
        /// </summary>
        float current_change_stat_icon_interval_sec;

        /// <summary>
        /// Index of the icon group currently shown; group g starts at id position g times the icon
        /// count.
        /// </summary>
        int current_stat_icon_group;

        /// <summary>
        /// 表示に関する内容
        /// </summary>
        private void Awake()
        {
            // Starts hidden; Open shows it.
            gameObject.SetActive(false);
        }

        void Update()
        {
            if (abnormal_ids != null && abnormal_ids.Count > 0)
            {
                current_change_stat_icon_interval_sec += Time.deltaTime;

                // Example with 5 ids and 3 icons: the last group is 1, so the shown group goes 0,
                // 1, 0, 1. If removals leave the group at or past the last one, the <= check sends
                // it back to 0 on the next switch.
                if (current_change_stat_icon_interval_sec >= change_stat_icon_interval_sec)
                {
                    // 最後のグループまで表示し終わっていたら最初から
                    if (GetMaxAbStatGroupId() <= current_stat_icon_group)
                    {
                        current_stat_icon_group = 0;
                    }
                    else
                    {
                        current_stat_icon_group++;
                    }

                    ViewAbnormalStatIcon(current_stat_icon_group);

                    current_change_stat_icon_interval_sec = 0f;
                }
            }
        }

        /// <summary>
        /// モンスター情報のセットアップ
        /// </summary>
        public void SetUp(string monster_name, int attribute_id)
        {
            monster_name_label.text = monster_name;

            // A new list on each SetUp drops any ailments kept from an earlier monster.
            abnormal_ids = new List<int>();

            ViewAbnormalStatIcon(0);
        }

        /// <summary>
        /// 対象情報の設定
        /// </summary>
        /// <param name="target_name">Target name.</param>
        /// <param name="hate_level">Hate level.</param>
        public void SetHateTarget(string target_name, int hate_level)
        {
            hate_target_name_label.text = target_name;
        }

        /// <summary>
        /// 異常ステータスを追加
        /// </summary>
        /// <param name="abnormal_id">Abnormal identifier.</param>
        public void AddAbnormalStatus(int abnormal_id)
        {
            // Duplicates are ignored; the current group is redrawn so the new id shows at once if
            // it falls inside that group.
            if (!abnormal_ids.Contains(abnormal_id))
            {
                abnormal_ids.Add(abnormal_id);
                ViewAbnormalStatIcon(current_stat_icon_group);
            }
        }

        /// <summary>
        /// 異常ステータスを削除
        /// </summary>
        /// <param name="abnormal_id">Abnormal identifier.</param>
        public void RemoveAbnormalStatus(int abnormal_id)
        {
            if (abnormal_ids.Contains(abnormal_id))
            {
                abnormal_ids.Remove(abnormal_id);
                // Redrawing shifts later ids one slot back, since positions follow list order.
                ViewAbnormalStatIcon(current_stat_icon_group);
            }
        }

        /// <summary>
        /// 異常ステータスを全部削除
        /// </summary>
        public void RemoveAllAbnormalStatus()
        {
            // Shows group 0 with every icon hidden; current_stat_icon_group is left as it is, and
            // Update does nothing while the list is empty.
            abnormal_ids.Clear();
            ViewAbnormalStatIcon(0);
        }

        public override void Open()
        {
            gameObject.SetActive(true);

        }

        public override void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 状態異常アイコンの表示
        /// </summary>
        private void ViewAbnormalStatIcon(int group_index = 0)
        {
            // Group g maps icon slot k to id position g*Length+k; for example, 3 icons and group 1
            // cover positions 3 to 5, so with 5 ids slots 0 and 1 show and slot 2 hides.
            int top_index = abnormal_stat_icons.Length * group_index;
            int last_index = top_index + abnormal_stat_icons.Length - 1;

            int cnt = 0;

            for (int i = top_index; i <= last_index; i++)
            {
                // 状態異常が無ければ未表示で
                if (abnormal_ids.Count > i)
                {
                    abnormal_stat_icons[cnt].gameObject.SetActive(true);
                }
                else
                {
                    abnormal_stat_icons[cnt].gameObject.SetActive(false);
                }
                cnt++;
            }
        }

        /// <summary>
        /// 表示する最大グループIDを取得
        /// </summary>
        private int GetMaxAbStatGroupId()
        {
            // The group count is ceil(id count / icon count), and the last id is one less: 5 ids
            // over 3 icons give 1.67, ceil 2, result 1; 0 ids give -1, which is clamped to 0.
            float stats = (float)abnormal_ids.Count / (float)abnormal_stat_icons.Length;
            int group_id = (int)Mathf.Ceil(stats) - 1;

            if (group_id < 0)
            {
                return 0;
            }

            return group_id;
        }
    }
}
