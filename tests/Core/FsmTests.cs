using System.Collections.Generic;
using fsm;
using Xunit;

namespace Tests.Core
{
    public class FsmTests
    {
        private readonly List<string> log = new List<string>();

        private State MakeState(string name, State parent)
        {
            State state = new State(name, parent);
            state.onEnter = (from, to) => log.Add("enter " + name + " from " + (from == null ? "-" : from.name));
            state.onAction = s => log.Add("act " + name);
            state.onExit = (from, to) => log.Add("exit " + name + " to " + (to == null ? "-" : to.name));
            return state;
        }

        // Start enters the initial state; each Update takes the first passing transition (exit
        // then enter) and then acts in the state it is in; Pause holds the state; Stop exits it and
        // a new Start begins at the initial state again.
        [Fact]
        public void MachineRunsTransitionsInOrderAndRestartsAtTheInitialState()
        {
            Machine machine = new Machine();
            State idle = MakeState("idle", machine);
            State move = MakeState("move", machine);
            State run = MakeState("run", machine);
            bool moving = false;
            AnimatorStateTransition toMove = new AnimatorStateTransition { source = idle, target = move };
            idle.transitionList.Add(toMove.when(() => moving));
            idle.to(run).onCheck = () => moving; // passes with the first one, but comes later
            move.to(idle).onCheck = () => !moving;
            machine.initState = idle;

            machine.Update();
            Assert.Empty(log);
            machine.Start();
            machine.Update();
            moving = true;
            machine.Pause();
            machine.Update();
            machine.Resume();
            machine.Update();
            Assert.True(machine.IsActiveState(move, false));
            machine.Stop();
            machine.Start();

            Assert.Equal(new[]
            {
                "enter idle from -", "act idle",
                "exit idle to move", "enter move from idle", "act move",
                "exit move to -", "enter idle from -",
            }, log);
            Assert.Same(idle, machine.CurrentStates[0]);
        }

        // A state with its own initial child runs the child while it is active; leaving the parent
        // leaves the child first.
        [Fact]
        public void NestedStatesEnterAndExitWithTheirParent()
        {
            Machine machine = new Machine();
            State battle = MakeState("battle", machine);
            State town = MakeState("town", machine);
            State attack = MakeState("attack", battle);
            battle.initState = attack;
            bool leave = false;
            battle.to(town).onCheck = () => leave;
            machine.initState = battle;

            machine.Start();
            machine.Update();
            Assert.True(machine.IsActiveState(attack, true));
            Assert.False(machine.IsActiveState(attack, false));
            leave = true;
            machine.Update();

            Assert.Equal(new[]
            {
                "enter battle from -", "enter attack from -", "act battle", "act attack",
                "exit attack to town", "exit battle to town", "enter town from battle", "act town",
            }, log);
        }
    }
}
