using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StarCountCtrl : MonoBehaviour
{

    int mStarNum;
    List<GameObject> mGoStars = new List<GameObject>();

    public void ShowStar(int starCount)
    {
        mStarNum = starCount;
        ShowStarInfo();
    }

    void Awake()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Every child must be named Img_Star1 to Img_StarN in order; a missing name makes Find
            // return null, and .gameObject then throws.
            mGoStars.Add(transform.Find(string.Format("Img_Star{0}", i + 1)).gameObject);
        }
        ShowStarInfo();
    }


    void ShowStarInfo()
    {
        // With 5 children and starCount 3, the first three stars are shown and the last two hidden; zero
        // or a negative starCount hides all.
        int count = Mathf.Min(mStarNum, transform.childCount);
        int i = 0;
        for (i = 0; i < count; i++) { mGoStars[i].SetActive(true); }
        for (; i < transform.childCount; i++) { mGoStars[i].SetActive(false); }
    }
}
