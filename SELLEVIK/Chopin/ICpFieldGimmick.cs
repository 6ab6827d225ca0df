/*
 * Contract for a field gimmick. Initialize places it using a spawn ID, data, an open timing, a
 * spawn point, a position, a rotation and a callback that takes two ints and the gimmick; Exec,
 * Action and Deleate are its further operations.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>フィールドギミックのインターフェイス</summary>
    public interface ICpFieldGimmick
    {
        /// <summary>このトランスフォーム</summary>
        Transform Transform { get; }

        /// <summary>スポーンポイント</summary>
        int SpawnPoint { get; set; }

        /// <summary>エレベーターギミック用　インデックス</summary>
        int Index { get; set; }

        int Type { get; set; }

        bool Use { get; set; }

        object Data { get; set; }

        void Initialize( int sp_spawn_id, object data, int open_timeing, int spawn_point, Vector3 pos, Quaternion rot, System.Action<int, int, ICpFieldGimmick> callback );
        void Exec();
        void Action();
        void Deleate();
    }
}
