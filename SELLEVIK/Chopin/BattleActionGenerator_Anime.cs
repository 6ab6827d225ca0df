/*
 * Parses a Lua "Anime" entry into a target category and trigger name, and builds an executer that
 * sends an "Anime" request carrying that trigger to each chosen character, finishing in a single
 * call.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	//　アニメーション生成
	public class BattleActionGenerator_Anime : BattleActionGenerator.IActionFuncGenerator
	{
		//　LUAのテーブルから挙動データを生成
		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			AnimeData anime_data = new AnimeData();
			object value;
			
			if( table.TryGetValue( BattleActionGenerator.TARGET , out value))
			{
				// int.TryParse writes 0 on failure, so a non-numeric Target becomes 0, which like
				// the default -1 selects the target list rather than the actor.
				int.TryParse( value.ToString() , out anime_data.target_category_);
			}
			
			if( table.TryGetValue( BattleActionGenerator.TRIGGER , out value))
			{
				anime_data.trigger_name_ = value.ToString();
			}
			
			return anime_data;
		}
		
		//　LUAから挙動するデータを受け取る
		public	class AnimeData : BattleActionGenerator.ActionData
		{
			public int target_category_ = -1;		//ターゲットのカテゴリ
			public string trigger_name_ = string.Empty;	//トリガー名
			
			//　残骸
			public void Log()
			{
			}
			
			//　キャラへ送る行動Executorの登録
			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new AnimeExecuter( this);
			}
		}
		
		//　LUAで初期化して実行する
		public class AnimeExecuter : BattleActionGenerator.ActionExecuter
		{
			AnimeData data_ = new AnimeData ();
			
			public AnimeExecuter( AnimeData data)
			{
				this.data_ = data;
			}
			
			//　実行
			public override bool Execute(ActionArgs act)
			{
				//　行動者か対象者のリストを選択 セットアップ
				List<CpBattleCharaAccessor> char_list = act.GetCharacterList( this.data_.target_category_);
				
				// One request object is shared by every character in the list; null slots left by
				// unresolved targets are skipped.
				CpBattleLuaRequest request = new CpBattleLuaRequest();
				request.SetSignal("Anime");
				request.AddParam("Anime" , this.data_.trigger_name_);
				
				//　リストに入っている人分リクエストセット
				//　リクエストは一回メソッドが呼ばれると消える
				//　リストはときどきGCが働いても消えないから使いやく削除する
				foreach(CpBattleCharaAccessor chara_acc in char_list)
				{
					if(chara_acc != null)
					{
						chara_acc.AddRequest( request);
					}
				}
				
				//　常にtrue かえしておく残骸
				return true;
			}
		}
	}
}
