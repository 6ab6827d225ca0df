using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Collections;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Battle;

namespace SELLEVIK.Chopin{
/// <summary>
/// Base for damage-number views. All methods do nothing unless overridden.
/// </summary>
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
