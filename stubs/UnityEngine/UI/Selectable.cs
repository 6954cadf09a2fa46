// Stand-in for Unity's UI system (UnityEngine.UI): Selectable and Button. The pointer handlers keep
// the pressed/inside state as Unity does (IsPressed), and a click (OnPointerClick with the left
// button) invokes onClick only while the button is active and interactable. The state transition
// only records the state: nothing is tinted or drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        protected enum SelectionState
        {
            Normal = 0,
            Highlighted = 1,
            Pressed = 2,
            Disabled = 3
        }

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        private SelectionState m_CurrentSelectionState = SelectionState.Normal;
        private bool isPointerInside;
        private bool isPointerDown;

        protected Selectable() { }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                OnSetProperty();
            }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
        }

        /// <summary>The target graphic as an Image (null when it is another graphic).</summary>
        public Image image
        {
            get { return m_TargetGraphic as Image; }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        protected override void Awake()
        {
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            isPointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnDisable()
        {
            InstantClearState();
            base.OnDisable();
        }

        protected SelectionState currentSelectionState
        {
            get { return m_CurrentSelectionState; }
        }

        /// <summary>Pressed while the pointer went down on it and is still inside.</summary>
        protected bool IsPressed()
        {
            if (!IsActive()) return false;
            return isPointerInside && isPointerDown;
        }

        protected virtual void InstantClearState()
        {
            isPointerInside = false;
            isPointerDown = false;
            DoStateTransition(SelectionState.Normal, true);
        }

        /// <summary>Records the visual state; the stand-in draws nothing.</summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            m_CurrentSelectionState = state;
        }

        private void OnSetProperty()
        {
            EvaluateAndTransitionToSelectionState();
        }

        private void EvaluateAndTransitionToSelectionState()
        {
            if (!IsActive()) return;
            SelectionState state;
            if (!IsInteractable()) state = SelectionState.Disabled;
            else if (IsPressed()) state = SelectionState.Pressed;
            else if (isPointerInside) state = SelectionState.Highlighted;
            else state = SelectionState.Normal;
            DoStateTransition(state, false);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            // A press selects the object, as Unity's Selectable does.
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
            EvaluateAndTransitionToSelectionState();
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        protected Button() { }

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        /// <summary>A left click invokes onClick while the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }
    }
}
