using System.Collections.Generic;
using System.Text;
using SELLEVIK.Chopin.Core;
using Xunit;

namespace Chopin.Tests
{
    public class CoreTests
    {
        [Fact]
        public void Crc32OfKnownInputIsTheStandardCheckValue()
        {
            Assert.Equal(0xCBF43926u, CpCrc32.Compute(Encoding.ASCII.GetBytes("123456789")));
            Assert.Equal(0u, CpCrc32.Compute(new byte[0]));
        }

        // ---- state machines ----

        public class Context
        {
            public readonly List<string> Log = new List<string>();
        }

        public class LoggingState : CpStateMachine<Context>.CpStateBase
        {
            public override void Enter() { Owner.Log.Add("enter " + GetType().Name); }
            public override void Exit() { Owner.Log.Add("exit " + GetType().Name); }
        }
        public class StateA : LoggingState { }
        public class StateB : LoggingState { }
        public class StateC : LoggingState
        {
            // C handles event 5 itself, so no table entry for 5 moves it on.
            public override bool Event(int event_id) { return event_id == 5; }
        }

        [Fact]
        public void StateMachineMovesOnItsEventsAndIgnoresTheOthers()
        {
            var context = new Context();
            var fsm = new CpStateMachine<Context>(context);
            fsm.AddTransition<StateA, StateB>(1);
            fsm.AddTransition<StateB, StateC>(2);
            fsm.AddTransition<StateC, StateA>(5);
            fsm.AddAnyTransition<StateA>(9);

            fsm.Update();
            Assert.IsType<StateA>(fsm.CurrentState);

            fsm.SendEvent(2);
            fsm.Update();
            Assert.IsType<StateA>(fsm.CurrentState);

            fsm.SendEvent(1, "param");
            fsm.Update();
            Assert.IsType<StateB>(fsm.CurrentState);
            Assert.Equal("param", fsm.TransitionParameter);

            fsm.SendEvent(2);
            fsm.Update();
            fsm.SendEvent(5);
            fsm.Update();
            Assert.IsType<StateC>(fsm.CurrentState);

            fsm.SendEvent(9);
            fsm.Update();
            Assert.IsType<StateA>(fsm.CurrentState);
            Assert.Equal(new[] { "enter StateA", "exit StateA", "enter StateB", "exit StateB", "enter StateC", "exit StateC", "enter StateA" }, context.Log);
        }

        public class SimpleState : CpSimpleStateMachine<Context>.CpStateBase
        {
            public override void Enter() { Owner.Log.Add("enter " + GetType().Name); }
            public override void Exit() { Owner.Log.Add("exit " + GetType().Name); }
        }
        public class SimpleA : SimpleState { }
        public class SimpleB : SimpleState { }
        public class SimpleUnknown : SimpleState { }

        [Fact]
        public void SimpleStateMachineGoesOnlyToAddedStates()
        {
            var context = new Context();
            var fsm = new CpSimpleStateMachine<Context>(context);
            fsm.AddState<SimpleA>();
            fsm.AddState<SimpleB>();

            fsm.SetNextState<SimpleA>();
            fsm.Update();
            fsm.SetNextState<SimpleUnknown>();
            fsm.Update();
            Assert.IsType<SimpleA>(fsm.CurrentState);

            fsm.SetNextState<SimpleB>(42);
            fsm.Update();
            Assert.IsType<SimpleB>(fsm.CurrentState);
            Assert.Equal(42, fsm.TransitionParameter);
            Assert.Equal(new[] { "enter SimpleA", "exit SimpleA", "enter SimpleB" }, context.Log);
        }
    }
}
