/*
 * Positions and animates a plot performer from reference data fetched by id: Play relies on Awake
 * having cached the Animator, and Clear drops both references and destroys the object.
 */
using UnityEngine;

public class DungeonStagePerformerController : MonoBehaviour
{
    private Animator animator;

    private RefDungeonStagePlotPerformer data;

    public void Creat(int _id)
    {
        RefDungeonStagePlotPerformer performerData = RefDungeonStagePlotPerformer.GetRefData(_id);
    }

    public void Play(int _id)
    {
        data = RefDungeonStagePlotPerformer.GetRefData(_id);
        // An unknown id leaves the object where it was and inactive state unchanged, but data is
        // still overwritten with null.
        if (data != null)
        {
            gameObject.SetActive(true);
            transform.position = data.pos;
            transform.eulerAngles = data.rot;
            animator.Play("Idle_1");
        }
    }

    private void Awake()
    {
        animator = transform.GetComponent<Animator>();
    }

    private void Update()
    {
    }

    public void Clear()
    {
        animator = null;
        data = null;
        gameObject.Destroy();
    }
}
