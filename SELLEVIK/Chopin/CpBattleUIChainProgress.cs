/*
 * Writes two integer counts into optional Text fields, skipping any Text left unassigned. For
 * example, SetChainProgress(3, 5) shows 3 in molecule_ and 5 in denominator_.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpBattleUIChainProgress : MonoBehaviour
    {
        [SerializeField] private Text denominator_ = null;
        [SerializeField] private Text molecule_ = null;

        public void SetChainDenominator(int deno)
        {
            if(denominator_ != null)
            {
                denominator_.text = deno.ToString();
            }
        }

        public void SetChainMolecule(int mole)
        {
            if (molecule_ != null)
            {
                molecule_.text = mole.ToString();
            }
        }

        public void SetChainProgress(int mole, int deno)
        {
            SetChainDenominator(deno);
            SetChainMolecule(mole);
        }
    }
}
