using UnityEngine;
using System.Linq;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// メリポ消費テーブルピア.
    /// </summary>
    public class MeripoConsumeTablePeer : MonoBehaviour {

        /// <summary>
        /// メリポ消費テーブルの取得
        /// </summary>
        /// <returns>The table.</returns>
        public static MeripoConsumeTable GetTable()
        {
            return MasterDataPeer.GetMasterData().MeripoConsumeTable;
        }

        /// <summary>
        /// グループとステージからメリポ消費テーブルのデータを取得
        /// </summary>
        /// <returns>The meripo consume data by group stage.</returns>
        /// <param name="_group">Group.</param>
        /// <param name="_stage">Stage.</param>
        public static MeripoConsumeTable.MeripoConsumeData GetMeripoConsumeDataByGroupStage(int _group, int _stage)
        {
			var data =
                from n in GetTable().GetAllData
				where
						n.MeripoConsumeGroup == _group
						&& n.Stage == _stage
						&& n.DeleteFlg == 0
                select n;

            // First throws if no live row has this group and stage.
            return data.First();
        }

    }
}
