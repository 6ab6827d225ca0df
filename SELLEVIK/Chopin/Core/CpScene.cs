/*
 * Generic base component for scenes built on CpStateMachineBehaviour. It holds a facilitator of a
 * required type, a start parameter and a destroy flag, and it forwards events to the state
 * machine. Awake is emptied and the base setup is run from Start instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// CP のシーンが持つべき機能を実装。
	/// 主にランゲージ側で利用。
	/// </summary>
	[AddComponentMenu("")]
	public class CpScene<Scene_t, Facilitator_t> : CpStateMachineBehaviour<Scene_t>, ICpScene where Scene_t : CpScene<Scene_t, Facilitator_t> where Facilitator_t : ICpGameFacilitator
	{
		[System.Reflection.Obfuscation(Exclude = true)]
		private Facilitator_t facilitator_;

		protected Facilitator_t Facilitator
		{
			get{ return this.facilitator_;}
		}

		public ICpGameFacilitator Temp_Facilitator
		{
			// A value that is not a Facilitator_t, including null, stores the default rather than
			// throwing.
			set{ this.facilitator_ = value is Facilitator_t ? (Facilitator_t)value : default(Facilitator_t); }
			get{ return this.facilitator_;}
		}

		public GameObject GameObject
		{
			get{ return this.gameObject;}
		}

		[System.Reflection.Obfuscation(Exclude = true)]
		private object start_parameter_;

		[System.Reflection.Obfuscation(Exclude = true)]
		protected bool enable_destroy_ = true;

		public bool EnableDestroy
		{
			get{ return this.enable_destroy_;}
		}

		public object StartParameter {
			get { return this.start_parameter_; }
			set { this.start_parameter_ = value;}
		}

		public void SendEvent( int event_id )
		{
			SendEvent( event_id, null );
		}

		public virtual void SendEvent( int event_id, object param )
		{
			// While state_machine_ is null, the event is silently dropped.
			if( state_machine_ != null )
				state_machine_.SendEvent( event_id, param );
		}

		protected override void InitStateTable()
		{
		}

	
		protected override void Awake()
		{

		}

		/// <summary>
		/// The base Awake runs here rather than in Awake, so its setup happens at Start time.
		/// </summary>
		protected virtual void Start()
		{
			base.Awake();
		}
	}
}
