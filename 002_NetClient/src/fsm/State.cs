using System;
using System.Collections.Generic;

namespace fsm
{
    /// <summary>
    /// One state of a hierarchical state machine. A state made with a parent becomes one of the
    /// parent's children; a parent with an initState runs its own child states while it is active
    /// (the Machine is the root parent). Each frame the machine looks at every active state's
    /// transitions in the order they were added and takes the first whose check passes: the old
    /// state's onExit(old, new) runs, then the new state's onEnter(old, new); then the active
    /// state's onAction(state) runs.
    /// </summary>
    public class State
    {
        public string name;
        public State parent;

        /// <summary>
        /// The child entered when this state (or the machine) is entered.
        /// </summary>
        public State initState;

        public Action<State, State> onEnter;
        public Action<State> onAction;
        public Action<State, State> onExit;

        public List<Transition> transitionList = new List<Transition>();

        protected List<State> children = new List<State>();
        protected List<State> currentStates = new List<State>();

        public State(string _name, State _parent = null)
        {
            name = _name;
            parent = _parent;
            if (_parent != null)
            {
                _parent.children.Add(this);
            }
        }

        /// <summary>
        /// The active child states; one while a single-track machine runs, none while stopped.
        /// </summary>
        public List<State> CurrentStates
        {
            get { return currentStates; }
        }

        /// <summary>
        /// Adds a transition to _targetState with no check; the caller attaches one.
        /// </summary>
        public Transition to(State _targetState)
        {
            Transition transition = new Transition();
            transition.source = this;
            transition.target = _targetState;
            transitionList.Add(transition);
            return transition;
        }

        /// <summary>
        /// Whether _state is one of this state's active children; with _recursively, also any
        /// active state below them.
        /// </summary>
        public bool IsActiveState(State _state, bool _recursively)
        {
            for (int i = 0; i < currentStates.Count; i++)
            {
                State cur = currentStates[i];
                if (cur == _state)
                {
                    return true;
                }
                if (_recursively && cur.IsActiveState(_state, true))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Forgets the active children at every level, without running their exits.
        /// </summary>
        public void ClearCurrentStatesRecursively()
        {
            for (int i = 0; i < currentStates.Count; i++)
            {
                currentStates[i].ClearCurrentStatesRecursively();
            }
            currentStates.Clear();
        }

        /// <summary>
        /// Runs this state's enter, then enters its initial child.
        /// </summary>
        internal void EnterFrom(State _from, State _to)
        {
            if (onEnter != null)
            {
                onEnter(_from, _to);
            }
            currentStates.Clear();
            if (initState != null)
            {
                currentStates.Add(initState);
                initState.EnterFrom(_from, initState);
            }
        }

        /// <summary>
        /// Leaves the active children first, innermost first, then runs this state's exit.
        /// </summary>
        internal void ExitTo(State _from, State _to)
        {
            for (int i = currentStates.Count - 1; i >= 0; i--)
            {
                currentStates[i].ExitTo(currentStates[i], _to);
            }
            currentStates.Clear();
            if (onExit != null)
            {
                onExit(_from, _to);
            }
        }

        /// <summary>
        /// One frame for the active children: take a passing transition, then act.
        /// </summary>
        internal void UpdateChildren()
        {
            for (int i = 0; i < currentStates.Count; i++)
            {
                State cur = currentStates[i];
                Transition passing = cur.FindPassingTransition();
                if (passing != null)
                {
                    State next = passing.target;
                    cur.ExitTo(cur, next);
                    currentStates[i] = next;
                    next.EnterFrom(cur, next);
                    cur = next;
                }
                if (cur.onAction != null)
                {
                    cur.onAction(cur);
                }
                cur.UpdateChildren();
            }
        }

        private Transition FindPassingTransition()
        {
            for (int i = 0; i < transitionList.Count; i++)
            {
                if (transitionList[i].Passes())
                {
                    return transitionList[i];
                }
            }
            return null;
        }
    }
}
