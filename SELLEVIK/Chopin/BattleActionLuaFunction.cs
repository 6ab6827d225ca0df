/*
 * Lua-callable bridge: the AddLuaRequest call from a script forwards its table to the loader
 * published in the static ActionContainer, and does nothing while none is set.
 */
using UniLua;

namespace SELLEVIK.Chopin
{
    [Script.CpLuaClass]
    public class BattleActionLuaFunction
    {

        // Generatorと同じように共通ファンクションやプロパティはstaticで作成してあげる
        public static BattleActionLoadingThread ActionContainer = null;


        public BattleActionLuaFunction()
        {
        }

        // Actionをリストに登録
        public void AddLuaRequest(ILuaState lua, Script.CpLuaTable request)
        {
            if (ActionContainer != null)
            {
                ActionContainer.AddAction(lua, request);
            }
        }
    }

}
