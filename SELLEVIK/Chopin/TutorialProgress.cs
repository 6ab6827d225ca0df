/*
 * Tutorial steps in order, from None at 0 to End at 28.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チュートリアルの進行状況
    /// </summary>
    public enum TutorialProgress
    {
        None = 0,
        InputUserName = 1,
        TribeSelectStart = 2,
        AdventurePartFirst = 3,
        FieldPartFirst = 4,
        BattlePartFirst1 = 5,
        BattlePartFirst2 = 6,
        BattlePartFirst3 = 7,
        BattlePartFirst4 = 8,
        FieldPartFirstClear = 9,
        AdventureSecond = 10,
        Home = 11,
        JobSelect = 12,
        JobSelectEnd = 13,
        Osusume = 14,
        FieldPartSecond1 = 15,
        FieldPartSecond2 = 16,
        BattlePartSecond = 17,
        FieldPartSecondClear = 18,
        Strengthening1 = 19,
        Strengthening2 = 20,
        Strengthening3 = 21,
        TotalPower = 22,
        JobQuestSelect = 23,
        JobQuest = 24,
        JobQuestClear = 25,
        EquipmentAbility = 26,
        EquipmentAbilityEnd = 27,
        End = 28,
        /// <summary>
        /// ProgressFirstEnd and ProgressSecondEnd share their values with AdventurePartFirst (3)
        /// and End (28), so converting 3 or 28 to a name may give either member.
        /// </summary>
        ProgressFirstEnd = 3,
        ProgressSecondEnd = 28,
    }
}
