/*
 * Flashes the road between two chapter buildings. Each child Image is a segment. Every totalTime
 * seconds, a tail of up to four segments is lit in increasing brightness up to the newest, and it
 * moves one step along the road before wrapping back to the start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

//世界地图上，两个章节建筑连接的通路闪烁效果专用
public class WorldMapChapterRoad : MonoBehaviour {

	/// <summary>
	/// A 1-based count of segments reached so far; the lit head is imgList[index - 1].
	/// </summary>
	int index = 1;
	public float totalTime = 0.8f;
	public float beginAlpha = 0.5f;
	float frameTime = 0;
	UnityEngine.Transform target;

	List<Image> imgList = new List<Image>();
	float[] alphas = {0.5f,0.65f,0.85f,1.0f};

	void Awake()
	{
		index = 1;
		for(int i = 0 ; i < gameObject.transform.childCount ; i++)
		{
			Transform t = gameObject.transform.GetChild(i);
			Image img = t.GetComponent<Image>();
			float val = beginAlpha;
			if(i < alphas.Length)
			{
				val = alphas[i];
			}
			// Every segment starts at beginAlpha.
			img.color = Unity.SetAlpha(img.color,beginAlpha);
			imgList.Add(img);
		}
	}

	public void Init(UnityEngine.Transform _target)
	{
		target = _target;
		this.transform.position =  target.position;
	}

	void OnDestroy()
	{
		index = 1;
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		frameTime += Time.deltaTime;
		if(frameTime >= totalTime)
		{
			// Once index passes the segment count, one tick only resets it to 1, leaving the last
			// frame's alphas on screen.
			if(index <= imgList.Count)
			{
				for(int i = 0 ; i < imgList.Count ; i++)
				{
					Image img = imgList[i];
					img.color = Unity.SetAlpha(img.color,beginAlpha);
					if(index <= alphas.Length)
					{
						// Up to four steps, the segments from 0 to index - 1 are lit from the head
						// backward. For example, index 2 gives segment 1 an alpha of 1.0 and
						// segment 0 an alpha of 0.85.
						if(i < index)
						{
							int stepsBack = 0;
							for(int j = index ; j > 0 ; j--)
							{
								int alphaIndex = alphas.Length - 1 -stepsBack;
								stepsBack++;
								Image img2 = imgList[j-1];
								img2.color = Unity.SetAlpha(img2.color,alphas[alphaIndex]);
							}
						}
					}
					else
					{
						// Past four steps, only the four segments ending at the head are lit. For
						// example, index 6 gives segments 5, 4, 3 and 2 alphas of 1.0, 0.85, 0.65
						// and 0.5.
						for(int j = 0 ; j < alphas.Length ; j++)
						{
							Image img3 = imgList[index - j - 1];
							img3.color = Unity.SetAlpha(img3.color,alphas[alphas.Length -1 - j]);
						}
					}
				}
				index++;
			}
			else
			{
				index = 1;
			}
			frameTime = 0;
		}
	}
}
