/*
 * Base component for battle numbers whose virtual Init, Final, Show and Hide do nothing unless
 * overridden.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin{
public class ICpBattleNumberBase : MonoBehaviour {
	public virtual void Init( CpBattleUIDamageNumber control){
	
	}
	public virtual void Final(){
		
	}
	public virtual void Show()
	{
	}
	public virtual void Hide()
	{
	}
}
}
