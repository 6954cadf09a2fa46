/*
 * Steps tile-sheet animations once per shared material. Three parallel lists share one index: the
 * material name, the number of enabled users, and the MotionFrame holding that material's timing
 * and tile layout. Entries are added on first enable and are removed only by Clear, so a count of
 * zero pauses an entry instead of removing it. Update walks the entries and moves each active
 * material to its next tile when the tile's interval has passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFXMotionFrameMgr : Singleton<SFXMotionFrameMgr> {
	

	//保存帧数据
	public class MotionFrame	
	{         
		public int internalStep;             //动画阶段
		public float motionTextureStartTime; //动画开始时间
		public float interval;               //动画运行时间间隔
		
		public int motionIndex;              //动画帧数
		public int uvTieX;                   //UV方向贴图x方向上的帧数
		public int uvTieY;                   //UV方向贴图y方向上的帧数
		
		public Vector2 size;
		public int totalFrameCount;
		public Material material;
		public float motionTextureDelayTime; //动画延迟时间

	}
	private List<string> m_MaterialNameList = new List<string>();
	private List<int> m_SameMaterialCount = new List<int>();
	private List<MotionFrame> m_MotionFrameList = new List<MotionFrame>();

	
	/// <summary>
	/// Registers a new material name with count 1; if the name already exists, it only increments
	/// the count and ignores the frame passed in.
	/// </summary>
	public void AMotionFrameEnable(MotionFrame motionFrame)
	{
		int ret = m_MaterialNameList.IndexOf(motionFrame.material.name); // 在序列中查找指定的对象，返回其在序列中出现的位置
		if(ret == -1){
			m_MaterialNameList.Add(motionFrame.material.name);
			m_MotionFrameList.Add(motionFrame);
			m_SameMaterialCount.Add(1);
		}
		else{
			m_SameMaterialCount[ret] += 1;

		}
	}

	// 清除了的情况下重置材质失败，所以先判断
	public bool HasMaterial(string materialName)
	{
		return m_MaterialNameList.Contains(materialName);
	}


	/// <summary>
	/// Unknown names are ignored, which is why SFX checks HasMaterial first and registers a full
	/// frame otherwise.
	/// </summary>
	public void AMotionFrameEnable(string materialName)
	{
		int ret = m_MaterialNameList.IndexOf(materialName);
		if(ret != -1)
			m_SameMaterialCount[ret] += 1;
			
		
	}
	
	
	public void AMotionFrameDisable(string materialName)
	{
		int ret = m_MaterialNameList.IndexOf(materialName);
		if(ret != -1)
			m_SameMaterialCount[ret] -= 1;

	}
	

	public void Clear()
	{
		m_MaterialNameList.Clear();
		m_SameMaterialCount.Clear();
		m_MotionFrameList.Clear();
		
	}
	
	//更新
	public void Update () {
		for(int i = m_MaterialNameList.Count - 1; i >= 0; i-- ) {
			if(m_SameMaterialCount[i] == 0) {
				continue;
			}
			MotionFrame motionFrame = m_MotionFrameList[i];
			switch(motionFrame.internalStep) {
			case 0:
				// For example, with 4 columns frame 5 gives x 1 and y 1 and an offset of (0.25,
				// 0.5); the Y term counts rows down from the top of the texture, so frame 0 uses
				// the top-left tile.
				if(Time.time - motionFrame.motionTextureStartTime > motionFrame.interval) {
					int x = motionFrame.motionIndex % motionFrame.uvTieX; //列数
					int y = motionFrame.motionIndex / motionFrame.uvTieX; //行数
					//带上Y反转
					var offset = new Vector2(x * motionFrame.size.x, 1 - motionFrame.size.y - (y * motionFrame.size.y));
					
					motionFrame.material.SetTextureOffset("_MainTex", offset);
					motionFrame.material.SetTextureScale("_MainTex", motionFrame.size);
					
					motionFrame.motionIndex ++;
					
					// After the last frame the index wraps to 0, and the delay step is entered
					// only when a positive delay is set.
					if(motionFrame.motionIndex > motionFrame.totalFrameCount - 1) {
						if(motionFrame.motionTextureDelayTime > 0) {
							motionFrame.internalStep = 1;
						}
						motionFrame.motionIndex = 0;
						
					}
					motionFrame.motionTextureStartTime = Time.time;
				}
				break;
			case 1:
				// The delay counts from the last tile change; setting the start time to 0 lets the
				// next step-0 check pass at once, so frame 0 shows on the following update.
				if(Time.time - motionFrame.motionTextureStartTime > motionFrame.motionTextureDelayTime) {
					motionFrame.internalStep = 0;

					motionFrame.motionIndex = 0;
					motionFrame.motionTextureStartTime = 0f;
				}
				break;
			}
		}
	}
}
