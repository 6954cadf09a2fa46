using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 替补英雄头像
/// One substitute slot of the battle team panel, its root, portrait image and the
/// hero it shows (0 for none).
/// </summary>
public class SubstitutionItem
{
    public GameObject substitutionhero;
    public Image substitutionimgHero;
    public int heroID;

    public SubstitutionItem(GameObject _hero, Image _imgHero, int _heroId)
    {
        substitutionhero = _hero;
        substitutionimgHero = _imgHero;
        heroID = _heroId;
    }
}
