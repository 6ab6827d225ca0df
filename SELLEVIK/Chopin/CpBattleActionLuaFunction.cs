/*
 * Exposes a Lua-callable class whose request handler walks a Lua table and formats each entry into
 * a text block.
 */
using UnityEngine;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    [Script.CpLuaClass]
    public class CpBattleActionLuaFunction
    {
        public CpBattleActionLuaFunction()
        {
        }

        /// <summary>リクエストの受け付け</summary>
        public void AddLuaRequest(CpLuaTable request)
        {
            string log = "AddLuaRequest\n----------------------------------------------------------\n";
            foreach (string str in request.Keys)
            {
                // Each entry adds one line, so key "hp" with value 10 appends "hp:10\n".
                log += string.Format("{0}:{1}\n", str, request[str].ToString());
            }
        }

    }
}
