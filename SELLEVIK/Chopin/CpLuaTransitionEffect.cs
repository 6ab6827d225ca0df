/*
 * Keeps transition effects under integer keys so callers can fade them by key; FadeIn and FadeOut
 * start the registered effect with this object as its end listener, and keys without an effect are
 * ignored.
 */
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	//Luaから操作可能なトランジション
	public class CpLuaTransitionEffect : ICpTransitionEventListener
	{
		public enum TransitionMode
		{ 
			Normal	= 0,							//標準トランジション
			Glass,
		}
		
		private Dictionary<int , CpTransitionEffect> transition_effect_ = new Dictionary<int, CpTransitionEffect>();
		
		
		//　登録処理
		public void SetTransition(int key , CpTransitionEffect effect)
		{
			// Registering an existing key replaces its effect.
			if( transition_effect_.ContainsKey(key) )
			{
				transition_effect_[key] = effect;
			}
			else
			{
				transition_effect_.Add(key , effect);
			}
		}
		
		//　フェードアウト
		public void FadeOut(int key)
		{
			if( transition_effect_.ContainsKey(key) )
			{
				transition_effect_[key].StartEffect( CpTransitionType.FadeOut , this);
			}
		}
		
		//　フェードイン
		public void FadeIn(int key)
		{
			if( transition_effect_.ContainsKey(key) )
			{
				transition_effect_[key].StartEffect( CpTransitionType.FadeIn , this);
			}
		}
	
		//　終了の受け取り
		public void OnTransitionEffectEnd()
		{
		}
	}
}
