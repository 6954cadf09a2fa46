/*
 * Shows up to three "name + value" lines in the child texts Txt_Hikeup_0 to Txt_Hikeup_2 and hides
 * the unused ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class TxtHikeup :MonoBehaviour {
    Text[] txtHikeup = new Text[3];

    void Awake()
    {
        for (int i = 0; i < txtHikeup.Length; i++)
        {
            string path = string.Format("Txt_Hikeup_{0}", i);
            txtHikeup[i] = UGUITool.GetChildControl<Text>(gameObject, path);
        }
    }

    public void Initinfo(string[] _name,int[] _num)
    {
        for (int i = 0; i < txtHikeup.Length; i++)
        {
            if (i < _num.Length)
            {
                // The int overload also hides values of zero or below: _num {5, 0} shows only the
                // first line. Both overloads index _name by the same i as _num.
                if (_num[i] > 0)
                {
                    txtHikeup[i].gameObject.SetActive(true);
                    txtHikeup[i].text = string.Format("{0} + {1}", _name[i], _num[i]);
                }
                else
                {
                    txtHikeup[i].gameObject.SetActive(false);
                }
            }
            else
            {
                txtHikeup[i].gameObject.SetActive(false);
            }
        }
    }

    public void Initinfo(string[] _name, string[] _num)
    {
        for (int i = 0; i < txtHikeup.Length; i++)
        {
            // Unlike the int overload, any present string value is shown, even an empty one.
            if (_num.Length > i)
            {
                txtHikeup[i].gameObject.SetActive(true);
                txtHikeup[i].text = string.Format("{0} + {1}", _name[i], _num[i]);
            }
            else
            {
                txtHikeup[i].gameObject.SetActive(false);
            }
        }
    }
}
