using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>報酬である装備情報</summary>
    public class Map133_equipment
    {
        /** 現アカウント内ユニークID */
        public ulong ueid;
        /** 装備ID */
        public int ei;
        /** 装備レベル */
        public int el;
        /** 現レベルにおける、次レベルまでに必要な経験値 */
        public int exp;
        /** 最大ソケット数 */
        public int es;
        /** 鍛冶回数カウンタ */
        public int f;
        /** 限界突破回数 */
        public int lb;
        /** 精霊の祝福種別 */
        public int ph;
        /** 精霊の祝福でのステータス上昇値：STR */
        public int ps;
        /** 精霊の祝福でのステータス上昇値：INT */
        public int pi;
        /** 精霊の祝福でのステータス上昇値：VIT */
        public int pv;
        /** 精霊の祝福でのステータス上昇値：MND */
        public int pm;
        /** 精霊の祝福でのステータス上昇値：AGI */
        public int pa;
        /** 精霊の祝福でのステータス上昇値：HIT */
        public int pt;
        /** 精霊の祝福でのステータス上昇値：DOD */
        public int pd;
        /** 精霊の祝福でのステータス上昇値：CRI */
        public int pc;
        /** 精霊の祝福で追加される特殊効果グループのID */
        public int gr;
        /** 新規フラグ　new:1 */
        public bool is_new;
    }

    /// <summary>報酬である報酬リスト情報</summary>
    public class Map133_reward_list
    {
        /** アセット種別ID */
        public int acid;
        /** 獲得できるアイテムのアイテムID */
        public int aid;
        /** 獲得数 */
        public long num;
        /** 報酬である装備情報 */
        public Map133_equipment equipment = new Map133_equipment();
    }

    /// <summary>敵ピックアップ情報</summary>
    public class EnemyPickupData
    {
        /** エネミーピックアップID */
        public int enemy_pickup_id;
        /** WORLDDUNGEON.ID */
        public int world_dungeon_id;
        /** エネミーピックアップ内タイトル */
        public string title;
        /** クエストリスト等に表示されるタイトル */
        public string quest_title;
        /** 説明文 */
        public string description;
        /** ENEMYCHARACTER.ID */
        public int enemy_character_id;
        /** 表示タイプ */
        public int display_type;
        /** モデル座標x */
        public float pickup_enemy_model_pos_x;
        /** モデル座標y */
        public float pickup_enemy_model_pos_y;
        /** モデル座標z */
        public float pickup_enemy_model_pos_z;
        /** モデル拡大率 */
        public float pickup_enemy_model_scale;
        /** モデル回転率x */
        public float pickup_enemy_model_rotate_x;
        /** モデル回転率y */
        public float pickup_enemy_model_rotate_y;
        /** モデル回転率z */
        public float pickup_enemy_model_rotate_z;
        /** サムネイル画像 */
        public string thumbnail_img_path;
        /** 報酬画像 */
        public string reward_img_path;
        /** 報酬画像の説明 */
        public string reward_img_description;
        /** 報酬である報酬リスト情報 */
        public List<Map133_reward_list> reward_list = new List<Map133_reward_list>();
    }
}
