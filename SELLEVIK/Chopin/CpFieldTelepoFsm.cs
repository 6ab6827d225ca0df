/*
 * Re-enables every footer button and immediately starts the Field scene. The single start state
 * hands control straight to the next scene, so no transitions are registered.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Unity5;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	public class CpFieldTelepoFsm : CpSceneBaseWithTitlePanelFsm
	{
		protected override void InitStateTableImpl_()
		{
			this.state_machine_.SetStartState<InitializeState>();
		}

		protected class InitializeState : StateBase
		{
			private CpFieldTelepoFsm fsm_;

			public override void Enter()
			{
				this.fsm_ = this.Owner as CpFieldTelepoFsm;

				this.fsm_.GetFooter().AllButtonEnable = true;

				this.fsm_.StartScene("Field", null);
			}
		}
	}
}
