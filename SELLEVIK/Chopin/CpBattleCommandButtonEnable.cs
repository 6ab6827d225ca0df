/*
 * Carries the state one command button should show: its mode, a recast fill rate and a lock flag.
 * The two-argument constructor derives the lock from the mode and locks only for Seal.
 * UpdateButtonMode later changes the mode but not IsLock, so switching to Seal afterwards does not
 * lock the button.
 */
namespace SELLEVIK.Chopin
{
    public class CpBattleCommandButtonEnable
    {

        protected CpBattleUICommandControl.ButtonMode mode_;

        protected float recast_rate_;

        protected bool is_lock_;

        public CpBattleCommandButtonEnable(CpBattleUICommandControl.ButtonMode mode,float recast, bool islock)
        {
            mode_ = mode;
            recast_rate_ = recast;
            is_lock_ = islock;
        }

        public CpBattleCommandButtonEnable(CpBattleUICommandControl.ButtonMode mode, float recast )
        {
            mode_ = mode;
            recast_rate_ = recast;
            is_lock_ = this.GetLockMode(mode_);
        }


        public CpBattleUICommandControl.ButtonMode ButtonMode { get { return mode_; } }

        public float ReCastRate { get { return recast_rate_; } }

        public bool IsLock { get { return is_lock_; } }

        private bool GetLockMode(CpBattleUICommandControl.ButtonMode mode)
        {
            return mode == CpBattleUICommandControl.ButtonMode.Seal;
        }

        public void UpdateButtonMode(CpBattleUICommandControl.ButtonMode bt)
        {
            this.mode_ = bt;
        }

    }

}
