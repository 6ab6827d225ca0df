/*
 * Shows a beginner-rank icon by giving the bound icon Image an override sprite picked from a
 * serialized array. Each call binds a new Components to this transform to reach that Image.
 */
using UnityEngine.UI;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    public class BeginnerIconItem : MonoBehaviour
    {
        public class Components : ITransformToClassBinder
        {
            public Image icon;
        }
        [SerializeField]
        private Sprite[] rank_icon_sprites_;

        /// <summary>
        /// アイコン入れ替え
        /// </summary>
        /// <param name="ranknum">現在の初心者ランク</param>
        public void SetRankIcon(int ranknum)
        {
            // SpriteのSize同じ
            // 色入れ替え作戦
            var livalue = ranknum - 1;
            // Rank 1 maps to index 0. Rank 0 or less, or a rank above the array length, returns
            // with the icon left unchanged.
            if (0 > livalue
                || rank_icon_sprites_.Length <= livalue)
            {
                return; // error
            }

            Sprite sp = rank_icon_sprites_[livalue];
            var component = new Components();
            UnityExtensionMethod.Bind(component, transform);
            component.icon.overrideSprite = sp;
        }
    }

}
