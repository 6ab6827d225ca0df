using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using SELLEVIK.Chopin.Script;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace SELLEVIK.Chopin
{
    public class CpBattleLuaParamCalculatorSetUpper
    {
        //----------------------
        private string    LuaPath       = "Battle/System/CalcurateParam.lua";
        //-----------------------

        public CpBattleLuaParamCalculatorSetUpper()
        {
        }

        public CpBattleLuaParamCalculator SetUp(CpMasterData master_data)
        {
            CpBattleLuaParamCalculator calculator = new CpBattleLuaParamCalculator();

            //-------------------------------------------------------------
            //シーンからScriptEngineを取得し使用する
            CpScriptEngine   engine  = GameObject.FindObjectOfType<CpScriptEngine>();
            CpLuaSandbox     sandbox = engine.GetNewSandbox();

            if (!sandbox.DoFile(this.LuaPath, null))
            {
                return null;
            }
            //-------------------------------------------------------------

            this.MakeStatusInfo(calculator, sandbox);

            return calculator;
        }

        //================================================
        private void MakeStatusInfo(CpBattleLuaParamCalculator param, CpLuaSandbox sandbox)
        {
            this.MakeStatusList(param, (int)CpBattleLuaParamCalculator.TypeID.PHYSICAL_SEAL, sandbox["PhysicalSealStatus"]);
            this.MakeStatusList(param, (int)CpBattleLuaParamCalculator.TypeID.MAGICAL_SEAL, sandbox["MagicSealStatus"]);
            this.MakeStatusList(param, (int)CpBattleLuaParamCalculator.TypeID.SEAL_ACTION, sandbox["SealActionStatus"]);
            this.MakeStatusList(param, (int)CpBattleLuaParamCalculator.TypeID.REMOVE_DEAD, sandbox["IsRemoveDeadStatus"]);
            this.MakeStatusList(param, (int)CpBattleLuaParamCalculator.TypeID.SELECT_TARGET_ANYONE, sandbox["IsSelectTargetByAnyOne"]);
			this.MakeStatusList(param, (int)CpBattleLuaParamCalculator.TypeID.SELECT_TARGET_FREAND, sandbox["IsSelectTargetFromFriend"]);
        }

        //================================================
        private void MakeStatusList(CpBattleLuaParamCalculator calculator, int typeid, object data)
        {
            CpLuaTable list   = data as CpLuaTable;
            int     status     = -1;

            List<int>    id_list = new List<int>();

            id_list.Clear();

            foreach(string key in list.Keys)
            {
                status = int.Parse(list[key].ToString());
                id_list.Add(status);
            }

            calculator.AddCheckList(typeid, id_list);
        }
    }
}
