using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 雑魚画面 雑魚情報クラス.
    /// </summary>
    public class CpOtherInfo
    {
        /// <summary>
        /// Ids at or below this value count as invalid, so a default-constructed info cannot be
        /// selected.
        /// </summary>
        public static int kInvalidIndex = 0;

        /// <summary> 雑魚ID </summary>
        public int Index { get; private set; }
        /// <summary> 親の雑魚ID </summary>
        public int ParentIndex { get; private set; }
        /// <summary> 文字 </summary>
        public string Title { get; private set; }
        /// <summary> サムネイル画像ファイル名 </summary>
        public string SpriteName { get; private set; }
        /// <summary> 雑魚タイプ </summary>
        public CpOtherSceneFsm.OtherType OtherType { get; private set; }
        /// <summary> 雑魚バッチ </summary>
        public bool Badge { get; set; }
        /// <summary> 値 </summary>
        public string Value { get; set; }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public CpOtherInfo()
        {
            // The default instance uses the invalid id and empty strings, so a cell that has not
            // been shown yet never reports a selection or shows a null title.
            Index = CpOtherInfo.kInvalidIndex;
            Title = string.Empty;
            SpriteName = string.Empty;
            OtherType = CpOtherSceneFsm.OtherType.Invalid;
            Value = string.Empty;
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="index">雑魚ID</param>
        /// <param name="sprite_name">スプライト名</param>
        /// <param name="title">テキスト</param>
        public CpOtherInfo(int index, string title, string sprite_name, CpOtherSceneFsm.OtherType t, int parent_index = 0, string value = "", bool active_badge = false)
        {
            Index = index;
            Title = title;
            SpriteName = sprite_name;
            ParentIndex = parent_index;
            OtherType= t;
            Value = value;
            Badge = active_badge;
        }

        /// <summary>
        /// 有効な情報か否かを返します.
        /// </summary>
        /// <returns> 有効な情報ならtrue、それ以外ならfalse </returns>
        public bool IsValid()
        {
            // Any id greater than kInvalidIndex is valid, so negative ids are invalid too.
            return Index > kInvalidIndex;
        }
    }
}
