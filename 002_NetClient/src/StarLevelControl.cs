/*
 * Drives a row of star widgets found among its children. SetStarLevel fills the first N stars and
 * empties the rest, and SetMaxStarLevel hides stars beyond the maximum.
 */
using UnityEngine;

public class StarLevelControl : MonoBehaviour
{
    private IconAndFrame[] starSet;

    private bool bindController;

    /// <summary>
    /// Caches the child IconAndFrame components once, inactive ones included. Stars added
    /// afterwards are not picked up.
    /// </summary>
    private void BindController()
    {
        starSet = GetComponentsInChildren<IconAndFrame>(includeInactive: true);
        bindController = true;
    }

    public void SetStarLevel(int _starLevel)
    {
        if (!bindController)
        {
            BindController();
        }
        for (int i = 0; i < starSet.Length; i++)
        {
            // With five stars and level 3, stars 0 to 2 show their icon and stars 3 and 4 hide it.
            // A level of zero or less hides every icon.
            if (i < _starLevel)
            {
                starSet[i].ShowIcon();
            }
            else
            {
                starSet[i].HideIcon();
            }
        }
    }

    public void SetMaxStarLevel(int _maxStarLevel)
    {
        if (!bindController)
        {
            BindController();
        }
        for (int i = 0; i < starSet.Length; i++)
        {
            if (i >= _maxStarLevel)
            {
                starSet[i].gameObject.SetActive(value: false);
            }
            else
            {
                starSet[i].gameObject.SetActive(value: true);
            }
        }
    }
}
