/*
 * Shows the secretary button only while the reminder feature is unlocked for the current team
 * level and the model has a pending reminder, and opens the reminder window on click. Register
 * wires the click handler and the model's update listener. UnRegister, also run from OnDestroy,
 * removes both.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecretaryRemindEntrance : MonoBehaviour
{

    [SerializeField]
    private Button m_Secretary;

    public Button secretary
    {
        get
        {
            return m_Secretary;
        }
    }

    private SecretaryRemindModel model
    {
        get;
        set;
    }

    public void Register()
    {
        // Clearing all listeners first keeps repeated Register calls from stacking click handlers.
        if (secretary != null)
        {
            secretary.onClick.RemoveAllListeners();
            secretary.onClick.AddListener(OnSecretaryButtonClick);

        }

        model = Singleton<PersistentMgr>.Instance.GetInterface<SecretaryRemindModel>();


        SecretaryRemindEvent e;
        // Visible only when the feature switch is on, the team level meets its requirement and at
        // least one reminder is pending.
        bool show = ((RefFunctionOpen.IsFunctionOpen(FunctionOpenType.SecretaryRemind))
            && (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(FunctionOpenType.SecretaryRemind).TeamLevelNeed)
                        && model.GetFirstPrioritysecretaryRemindEvent(out e));
        UpdateButtonState(show);
        // The update listener is attached only when unlocked. Removing before adding prevents a
        // second subscription if Register runs twice.
        if ((RefFunctionOpen.IsFunctionOpen(FunctionOpenType.SecretaryRemind)) && (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(FunctionOpenType.SecretaryRemind).TeamLevelNeed))
        {
            model.secretaryRemindUpdateEvent -= OnsecretaryRemindUpdate;
            model.secretaryRemindUpdateEvent += OnsecretaryRemindUpdate;

        }
    }

    public void UnRegister()
    {
        if (secretary != null)
        {
            secretary.onClick.RemoveAllListeners();
        }

        if (model != null)
        {
            model.secretaryRemindUpdateEvent -= OnsecretaryRemindUpdate;
        }
    }

    void OnsecretaryRemindUpdate()
    {
        SecretaryRemindEvent e;
        bool show = ((RefFunctionOpen.IsFunctionOpen(FunctionOpenType.SecretaryRemind))
                        && (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(FunctionOpenType.SecretaryRemind).TeamLevelNeed)
                        && model.GetFirstPrioritysecretaryRemindEvent(out e));
        UpdateButtonState(show);
    }

    void OnSecretaryButtonClick()
    {
        // Each click builds a fresh SecretaryRemindBiz, which captures whatever reminder is on top
        // at that moment.
        Singleton<UIWindowController>.Instance.OpenWindow("SecretaryRemindWin", new SecretaryRemindBiz(), null);
    }

    void UpdateButtonState(bool _secretary)
    {
        secretary.gameObject.SetActive(_secretary);
    }

    void OnDestroy()
    {
        UnRegister();
    }
}
