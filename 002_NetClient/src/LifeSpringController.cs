using UnityEngine;

/// <summary>
/// 泉水建筑的液面
/// The life and energy springs' liquid: the model rises with the stock collected.
/// The amount is 0 (empty) to 1 (full), from the building's RefProduceBuildingBehavior stage; the
/// liquid eases between emptyHeight and fullHeight in its parent's space.
/// </summary>
public class LifeSpringController : MonoBehaviour
{
    //液面模型
    public Transform liquid;
    public float emptyHeight = 0f;
    public float fullHeight = 1f;
    //液面移动的平滑时间
    public float damping = 0.5f;

    private float destHeight;
    private float heightVelocity;

    private void Awake()
    {
        if (liquid == null)
        {
            liquid = transform.Find("Liquid");
        }
        destHeight = emptyHeight;
    }

    public void SetCurrentResourceAmount(float _amount)
    {
        destHeight = Mathf.Lerp(emptyHeight, fullHeight, Mathf.Clamp01(_amount));
    }

    private void Update()
    {
        if (liquid == null)
        {
            return;
        }
        Vector3 position = liquid.localPosition;
        position.y = Mathf.SmoothDamp(position.y, destHeight, ref heightVelocity, damping);
        liquid.localPosition = position;
    }
}
