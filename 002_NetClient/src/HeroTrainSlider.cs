/*
 * Feeds the serialized 0–1 progress value into the _Progress float of the Image's material. It
 * resets that float to 0 at Start and pushes new values only on frames where progress has changed.
 */
using UnityEngine;
using Debugger = UnityEngine.Debug;

public class HeroTrainSlider : MonoBehaviour {
    [Range(0,1)]
    [SerializeField]
    private float m_Progress;

    float oldProgress;
	
	[SerializeField]
	private Material m_Material;
    public float progress
    {
        get { return m_Progress; }
        set { m_Progress = value; }
    }
    /// <summary>
    /// 进度材料
    /// </summary>
	public Material trainMaterial
	{
		get
		{
			if (m_Material == null)m_Material = GetComponent<UnityEngine.UI.Image>().material;
			
			return m_Material;
		}
	}

	void Start () {
		if (trainMaterial != null)
			trainMaterial.SetFloat("_Progress",0f);
	}

	void Update () {
		// oldProgress starts at 0, matching the value Start writes, so nothing is sent until
		// progress moves.
		if(oldProgress != (progress))
		{
			oldProgress = (progress);
			if (trainMaterial != null) 
			{
				trainMaterial.SetFloat("_Progress", progress);
			}
		}
	}

}
