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
            idle.to(move).when(() => moving);
            idle.to(run).when(() => moving); // passes with the first one, but comes later
            move.to(idle).when(() => !moving);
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

        // A set trigger takes its transition at the next step and clears itself (the chapter map
        // fires its pass animation this way); the way back waits for its condition.
        [Fact]
        public void ATriggerFiresItsTransitionOnce()
        {
            Machine machine = new Machine();
            State none = MakeState("none", machine);
            State pass = MakeState("pass", machine);
            machine.initState = none;
            Transition toPass = none.to(pass);
            bool passEnd = false;
            pass.to(none).when(() => passEnd);

            machine.Start();
            toPass.trigger = true;
            machine.Update();
            passEnd = true;
            machine.Update();
            machine.Update();

            Assert.False(toPass.trigger);
            Assert.Same(none, machine.CurrentStates[0]);
            Assert.Equal(new[] { "enter none from -", "exit none to pass", "enter pass from none", "act pass",
                "exit pass to none", "enter none from pass", "act none", "act none" }, log);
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
