/*
 * Holds two Inspector-assigned Text references, a count label and a price label, and exposes them
 * through read-only getters. Callers then write the label text themselves, since this class never
 * changes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpSellInfoBinder : MonoBehaviour
    {
        #region シリアライズ対象

       [SerializeField]
        private Text text_count_;
       [SerializeField]
        private  Text text_price_;

        #endregion

        #region プロパティ

        public Text TextCount
        {
            get
            {
                return text_count_;
            }
        }

        public Text TextPrice
        {
            get
            {
                return text_price_;
            }
        }
        #endregion
    }
}
