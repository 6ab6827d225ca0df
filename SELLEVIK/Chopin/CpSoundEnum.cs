/*
 * Holds the sound identifiers the game uses: two audio category codes taken from
 * Audio.CpAudioCategory, short sound-effect and BGM ids grouped by screen or feature, and a few
 * full resource paths. Each id is a plain string, so several fields can name the same sound, and
 * changing one field leaves the others that share its value untouched.
 */
namespace SELLEVIK.Chopin
{
    public class CpSoundEnum
    {
        /// <summary>
        /// These are static readonly rather than const, so they are set from CpAudioCategory when
        /// this class's static fields are initialised and are read at runtime instead of being
        /// built into callers.
        /// </summary>
        public static readonly uint kCategory_Bgm = Audio.CpAudioCategory.TYPE_BGM;
        public static readonly uint kCategory_SE = Audio.CpAudioCategory.TYPE_SE;

        /// <summary>
        /// Ok, tap, NG and start all name se_btn, so they play the same effect; to give one its own
        /// sound, change only that field.
        /// </summary>
        public static readonly string kOkSoundId = "se_btn";
        public static readonly string kCancelSoundId = "se_cancel";
        public static readonly string kTapSoundId = "se_btn";
        public static readonly string kNgSoundId = "se_btn";
        public static readonly string kStartSoundId = "se_btn";

        public static readonly string kSe_ScrollId = "se_scroll";
        public static readonly string kSe_TreasureOpenId = "se_reward_tresure";
        public static readonly string kSe_TemplateScrollId = "se_scroll2";

        public static readonly string kHomeQuestSoundId = "se_home_prop";
        public static readonly string kHomeMissionClearSoundId = "se_mogmission_clear";

        //強化
        public static readonly string kStrengtheningSoundId1 = "se_comb1";
        public static readonly string kStrengtheningSoundId2 = "se_comb2";
        public static readonly string kStrengtheningSoundId3 = "se_comb3";
        public static readonly string kStrengtheningSoundId4 = "se_comb4";
        public static readonly string kStrengtheningSoundId5 = "se_comb5";
        public static readonly string kStrengtheningSoundId5_1 = "se_comb5_1";

        //ガチャ（武具）
        public static readonly string kGachaSoundId1 = "se_gacha1";
        public static readonly string kGachaSoundId2 = "se_gacha2";
        public static readonly string kGachaSoundId3 = "se_gacha3";
        public static readonly string kGachaSoundId4 = "se_gacha4";
        public static readonly string kGachaSoundId5 = "se_gacha5";
        /// <summary>
        /// Ids 6 and 7 break the numbered file pattern: 6 plays se_gacha_orb, and 7 plays
        /// se_moogle01, the same string kAbiGachaSoundId4a uses.
        /// </summary>
        public static readonly string kGachaSoundId6 = "se_gacha_orb";
        public static readonly string kGachaSoundId7 = "se_moogle01";

        //ガチャ New演出音
        public static readonly string kGachaNewGetRareSoundId = "se_newget_rare";
        public static readonly string kGachaNewGetSPRareSoundId = "se_newget_superrare";

        //アビリティガチャ
        public static readonly string kAbiGachaSoundId1 = "se_synthesis_06";
        public static readonly string kAbiGachaSoundId2 = "se_spell_white";
        public static readonly string kAbiGachaSoundId3 = "se_adv3_syuutyuu";
        /// <summary>
        /// Ten-pull and single-pull drops reuse the weapon gacha strings se_gacha5 and se_moogle01,
        /// so each pair plays the same sound.
        /// </summary>
        public static readonly string kAbiGachaSoundId4 = "se_gacha5"; //10連ガチャ排出
        public static readonly string kAbiGachaSoundId4a = "se_moogle01"; //1連ガチャ排出

        //クエストホーム画面
        public static readonly string kQuestSoundId1 = "se_prop_landing";

        //Field系
        public static readonly string kSeFieldRankUp = "se_rankup";
        public static readonly string kSeFieldJobRelease = "se_job_release";
        public static readonly string kSeFieldButtonSlide = "se_buttonslide";
        public static readonly string kSeFieldStartJing = "se_quest_start_jingle";
        public static readonly string kSeFieldClearIn = "se_quest_clear_fadein";
        public static readonly string kSeFieldClearOut = "se_quest_clear_fadeout";
        public static readonly string kSeFieldClearJing = "se_quest_clear_jingle";
        public static readonly string kSeFieldClearMoog = "se_quest_clear_moogle";
        /// <summary>
        /// Fail cues are spelled fale in both the field names and the id strings, so a search for
        /// fail misses them.
        /// </summary>
        public static readonly string kSeFieldFaleIn = "se_quest_fale_fadein";
        public static readonly string kSeFieldFaleOut = "se_quest_fale_fadeout";
        /// <summary>
        /// The rank jingle plays se_job_lvup, not se_rankup, which belongs to kSeFieldRankUp.
        /// </summary>
        public static readonly string kSeFieldRankJing = "se_job_lvup";

        //スタンプ
        public static readonly string kSePushStamp = "se_stamp";
        public static readonly string kSeCompStamp = "se_stamp_comp";

        public static readonly string kSe_AtbFinishId = "se_atb_finish";
        public static readonly string kSe_BossDeadId = "se_boss_dead";

        //アビリティ獲得
        public static readonly string kGetAbilityGaugeGrowId = "se_gauge";
        /// <summary>
        /// Ability acquisition pairs a gauge-fill sound with a level-up sound taken from the
        /// synthesis effect set.
        /// </summary>
        public static readonly string kGetAbilityLevelUpId = "se_synthesis_16";

        //レイド
        public static readonly string kRaidEmergence = "se_raid_emergence";
        
        //bgmパス
        public static readonly string kTitleBgmId = "master_bgm_prelude";                  //タイトル
        public static readonly string kBattleBgmId = "master_bgm_battle1";                 //通常バトル
        public static readonly string kBattleBossBgmId = "master_bgm_boss1";               //ボスバトル
        /// <summary>
        /// Several BGM ids share a track: quest and character select both play
        /// master_bgm_charactermake, equip and blacksmith play master_bgm_metalworks, and home,
        /// gacha and gacha execution play master_bgm_moghouse.
        /// </summary>
        public static readonly string kQuestBgmId = "master_bgm_charactermake";            //クエスト
        public static readonly string kBattleResultBgmId = "master_bgm_fanfare_win";       //戦闘リザルト
        public static readonly string kGameOverBgmId = "master_bgm_fanfare_lose";          //ゲームオーバー
        public static readonly string kQuestClearBgmId = "master_bgm_quest_clear";         //クエストクリア
        public static readonly string kHomeBgmId = "master_bgm_moghouse";                  //ホーム
        public static readonly string kEquipBgmId = "master_bgm_metalworks";               //装備
        public static readonly string kCharacterSelectBgmId = "master_bgm_charactermake";  //キャラ選択
        public static readonly string kBlacksmithBgmId = "master_bgm_metalworks";          //ブラックスミス
        public static readonly string kGachaBgmId = "master_bgm_moghouse";                 //水晶ガチャ
        public static readonly string kGachaExecBgmId = "master_bgm_moghouse";             //水晶召喚演出

        //se
        public static readonly string kOkSoundPath= "Resources://Audio/Se/se_btn.akb.bytes";
        public static readonly string kCancelSoundPath= "Resources://Audio/Se/se_cancel.akb.bytes";

        //bgm
        public static readonly string kTitleBgmPath = "Resources://Audio/Bgm/master_bgm_prelude.akb.bytes";
    }
}
