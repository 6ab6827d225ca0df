/*
 * An animator-based UI screen whose constructor only calls the base and whose SetUp has an empty
 * body.
 */
namespace SELLEVIK.Chopin {
    /// <summary>
    /// 職業選択演出.
    /// </summary>
    public class CpJobAnimation : CpApplicationAnimatorUIBase {
        public CpJobAnimation() : base() {
        }

        #region Method


        public void SetUp() {

        }


        #endregion
    }
}
