/*
 * While an active quest scene FSM exists, each tick walks the quest-selection flow in a fixed
 * order. It presses OK on every active single-button popup and clicks the icon for the last
 * selectable normal world. It then checks the area selector, clicks the first dungeon cell and
 * presses enter on the quest detail popup. Each step returns quietly when its UI is absent or
 * hidden, so later steps act once earlier screens have advanced.
 */
using SELLEVIK.Chopin;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class QuestBot : IBot
    {
        protected override void IntervalUpdate()
        {
            EnterPopUp();
            SelectNewWorld();
            SelectNewArea();
            SelectNewDungeon();
            StartQuest();
        }

        protected override bool IsEnable()
        {
            CpQuestSceneFsm quest_scene = FindObjectOfType<CpQuestSceneFsm>();
            if (quest_scene == null) { return false; }
            if (!quest_scene.gameObject.activeSelf) { return false; }
            return true;
        }

        public override string BotDescription() { return "クエスト選択自動化"; }


        void StartQuest()
        {
            CpQuestDetailPopup quest_detail = FindObjectOfType<CpQuestDetailPopup>();
            if (quest_detail == null) { return; }
            if (!quest_detail.activeSelf) { return; }
            // Triggers the detail popup's enter handler by name through SendMessage.
            quest_detail.SendMessage("OnClick_EnterButton");
        }

        void SelectNewDungeon()
        {
            CpDynamicScrollRectRecycle scrool_rect = FindObjectOfType<CpDynamicScrollRectRecycle>();
            if (scrool_rect == null) { return; }
            if (!scrool_rect.gameObject.activeSelf) { return; }

            // An empty cell list ends the step; otherwise only the first cell is used.
            if (scrool_rect.CellList.Count <= 0) { return; }

            CpScrollRectRecycleCellBase cell = scrool_rect.CellList[0];
            if (cell == null) { return; }
            CpQuestDungeonCell dungeon = cell.GetComponent<CpQuestDungeonCell>();
            if (dungeon == null) { return; }

            Button dungeonSelectButton = dungeon.gameObject.GetComponentInChildren<Button>();
            if (dungeonSelectButton == null) { return; }
            // A fresh PointerEventData on the current EventSystem makes the Button run its click
            // handling as if pressed.
            dungeonSelectButton.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        void SelectNewArea()
        {
            CpGameMain game_main = FindObjectOfType<CpGameMain>();
            if (game_main == null) { return; }
            CpMasterData master_data = game_main.MasterData;
            if (master_data == null) { return; }

            CpAreaSelectItem area_select_item = FindObjectOfType<CpAreaSelectItem>();
            if (area_select_item == null) { return; }
            // コンテナボタンが見えていないなら、選べない。ワールドに行くまで、つまりコンテナボタンが見えるまでスルー
            if (!area_select_item.gameObject.activeSelf) { return; }
        }

        void SelectNewWorld()
        {
            CpWorldSelectItem world_select_item = FindObjectOfType<CpWorldSelectItem>();
            if (world_select_item == null) { return; }
            CpGameMain game_main = FindObjectOfType<CpGameMain>();
            if (game_main == null) { return; }
            CpMasterData master_data = game_main.MasterData;
            if (master_data == null) { return; }
            List<WorldTable.WorldData> world_list = master_data.GetSelectableWorldDataList(EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL);
            // Enumerable.Last throws on an empty list. The loop then finds the first index holding
            // that same entry, e.g. three worlds give keyIndex 2.
            WorldTable.WorldData last = world_list.Last();
            int keyIndex = 0;
            for (int i = 0; i < world_list.Count; ++i)
            {
                if (last == world_list[i])
                {
                    keyIndex = i;
                    break;
                }
            }
            // コンテナボタンが見えていないなら、選べない。ワールドに行くまで、つまりコンテナボタンが見えるまでスルー
            if (!world_select_item.gameObject.activeSelf) { return; }
            List<CpIconButtonItem> world_icon_list = world_select_item.WorldIconList;
            if (world_icon_list == null) { return; }
            // keyIndex indexes WorldIconList directly, pairing icons and worlds by position.
            CpIconButtonItem item = world_icon_list[keyIndex];
            if( item != null)
            {
                item.OnClick();
            }
        }

        void EnterPopUp()
        {
            CpQuestSceneFsm quest_scene = FindObjectOfType<CpQuestSceneFsm>();
            if (quest_scene == null) { return; }

            // ボタンペアを取得
            CpCommonPopS1Btn[] ok_array = Resources.FindObjectsOfTypeAll<CpCommonPopS1Btn>();
            if (ok_array == null) { return; }

            for (int i = 0; i < ok_array.Length; i++)
            {
                if (ok_array[i] == null) { continue; }
                if (!ok_array[i].activeSelf) { continue; }
                // DontRequireReceiver keeps a popup without OnClickOk from logging an error, and
                // every active popup is pressed in the same tick.
                ok_array[i].SendMessage("OnClickOk", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
