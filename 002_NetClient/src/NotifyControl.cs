/*
 * Floating notice text that rises and fades, then hands itself back to TipMgr. Init resets the
 * timer, text and style index. Update moves it up by upSpeed per second and, when colorChange is
 * set, fades alpha from 1 to 0 over LifeTime. Past LifeTime, OnLifeEnd restores full alpha and
 * recycles it under its style index.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotifyControl : MonoBehaviour
{
    private Text txtContent;

    public float LifeTime = 2.0f;
    public float upSpeed = 50f;
    public bool colorChange = true;

    private float timer;

    private int styleIndex = 1;
    private RectTransform rect;

    public void Init(string _content, int _styleIndex)
    {
        timer = 0;
        styleIndex = _styleIndex;
        txtContent.text = _content;
    }

    void Awake()
    {
        txtContent = this.GetComponentInChildren<Text>();
        rect = transform as RectTransform;
    }

    // Update is called once per frame
    void Update()
    {
        if (timer < LifeTime)
        {
            timer += Time.deltaTime;
            if (colorChange)
            {
                // Example: LifeTime 2 and timer 0.5 give alpha 0.75.
                txtContent.color = new Color(txtContent.color.r, txtContent.color.g, txtContent.color.b, (LifeTime - timer) / LifeTime);
            }
            rect.anchoredPosition3D += new Vector3(0, upSpeed * Time.deltaTime, 0);

        }
        else
        {
            OnLifeEnd();
        }
    }


    private void OnLifeEnd()
    {
        if (colorChange)
        {
            txtContent.color = new Color(txtContent.color.r, txtContent.color.g, txtContent.color.b, 1f);
        }
        TipMgr.RecycleNotify(this, styleIndex);
    }
}
