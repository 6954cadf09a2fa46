/*
 * Shows a grid cell's placement state on its mesh: Normal, Allow and Forbid tint the material's
 * _Color, while Replace spawns a tip effect at the cell. Enabling the object resets it to Normal.
 */
using UnityEngine;

public class UGCGridSign : MonoBehaviour
{
    private UnityEngine.MeshRenderer meshRenderer;

    public UnityEngine.Color NormalColor = UnityEngine.Color.blue;
    public UnityEngine.Color AllowColor = UnityEngine.Color.green;
    public UnityEngine.Color ForbidColor = UnityEngine.Color.red;

    public enum SignState
    {
        Normal = 0,
        Allow = 1,
        Forbid = 2,
        Replace = 3
    }
    private SignState curState;

    private EffectCtrl trapTipEffect;

    private void Awake()
    {
        meshRenderer = gameObject.GetComponent<MeshRenderer>();
    }
    private void OnEnable()
    {
        curState = SignState.Normal;
        Singleton<SFXPlay>.Instance.StopSfx(trapTipEffect);
        // Using .material gives this renderer its own material copy, so a tint does not spread to
        // other cells.
        meshRenderer.material.SetColor("_Color", NormalColor);
    }

    public void SetGridSignState(SignState _state)
    {
        // Repeating the current state does nothing, so a Replace tip effect is not spawned twice.
        if (curState == _state)
        {
            return;
        }
        // Any tip effect is stopped before switching, so leaving Replace ends it; Replace itself
        // keeps the previous color.
        Singleton<SFXPlay>.Instance.StopSfx(trapTipEffect);
        switch (_state)
        {
            case SignState.Normal:
                meshRenderer.material.SetColor("_Color", NormalColor); break;
            case SignState.Allow:
                meshRenderer.material.SetColor("_Color", AllowColor); break;
            case SignState.Forbid:
                meshRenderer.material.SetColor("_Color", ForbidColor); break;
            case SignState.Replace:
                trapTipEffect = Singleton<SFXPlay>.Instance.PlayInPos(gameObject.transform.position, "E_Trap_Tips", 1.0f);
                break;
            default:
                break;
        }
        curState = _state;
    }
}
