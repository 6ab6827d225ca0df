/*
 * Handles a character's dead event: DeadEventStart plays the boss-dead sound through the battle
 * scene, DeadEventFinish raises a flag that IsDeadEventFinish reports, and Reset clears that flag.
 * The scene is looked up once and then cached.
 */
using UnityEngine;

namespace SELLEVIK.Chopin {
public class CpBattleAnimationEvent : MonoBehaviour, ICpBattleAnimationEvent
{
    protected CpBattleSceneFsm battle_scene_;

    [SerializeField]
    protected bool dead_event_finish_ = false;
    public bool IsDeadEventFinish
    {
        get { return dead_event_finish_; }
    }

    public void Reset()
    {
        dead_event_finish_ = false;
    }

    public void DeadEventStart()
    {
        var battle = GetBattleScene();
        if(battle != null)
        {
            battle.PlaySE(CpSoundEnum.kSe_BossDeadId);
        }
    }

    public void DeadEventFinish()
    {
        dead_event_finish_ = true;
    }

    protected CpBattleSceneFsm GetBattleScene()
    {
        // If no scene is found, the field stays null and the next call searches again.
        if(battle_scene_ != null)
        {
            return battle_scene_;
        }
        battle_scene_ = FindObjectOfType<CpBattleSceneFsm>();
        return battle_scene_;
    }
}
}
