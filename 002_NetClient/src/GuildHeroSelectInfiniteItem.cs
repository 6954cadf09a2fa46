/*
 * Acts as one recycled row in the hero-select list, holding five hero slots. Awake builds the
 * slots from children Go_Group_0 to Go_Group_4 and casts its scrollRect to
 * GuildHeroSelecScrollRect. When the row moves from one end of the list to the other, it pulls the
 * next or previous row from the scroll rect and redraws its slots.
 */
using System.Collections.Generic;
using UnityEngine;
using static HeroModule;

public class GuildHeroSelectInfiniteItem : InfiniteItem
{
    private GuildHeroSelect[] guildHeroSelectList = new GuildHeroSelect[5];

    protected GuildHeroSelecScrollRect guildHeroSelecScrollRect;

    private float recorderHeight = 0;

    protected override void Awake()
    {
        recorderHeight = mRect.rect.height;

        guildHeroSelecScrollRect = (GuildHeroSelecScrollRect)this.scrollRect;
        
        for (int i = 0; i < guildHeroSelectList.Length; i++)
        {
            GuildHeroSelect iGuildHeroSelect = new GuildHeroSelect(transform.Find("Go_Group_" + i).gameObject,guildHeroSelecScrollRect);
            guildHeroSelectList[i] = iGuildHeroSelect;
        }

    }

    public override void DoFirstToLast()
    {
        // GetNext also slides the scroll rect's lists forward one row.
        GuildHeroSelecScrollRect.HeroHelpGroup itemGroup = guildHeroSelecScrollRect.GetNext();
        this.Init(itemGroup);
    }

    public override void DoLastToFirst()
    {
        GuildHeroSelecScrollRect.HeroHelpGroup itemGroup = guildHeroSelecScrollRect.GetLast();
        this.Init(itemGroup);
    }

    public void Init(GuildHeroSelecScrollRect.HeroHelpGroup _itemStackGroup)
    {
        List<BoHero> heroReward = _itemStackGroup.HeroIDArray;
 
        BoHero heroID;
        // Slots beyond the group's count, or holding a null hero, are hidden; a last row of 2
        // heroes shows slots 0 and 1 and hides 2 to 4.
        for (int i = 0; i < guildHeroSelectList.Length; i++)
        {
            if (i < heroReward.Count)
            {
                heroID = heroReward[i];
                if (heroID != null)
                {
                    guildHeroSelectList[i].goGroup.SetActive(true);
                    guildHeroSelectList[i].SetItem(heroReward[i]);
                }
                else
                {
                    guildHeroSelectList[i].goGroup.SetActive(false);
                }
            }
            else
            {
                guildHeroSelectList[i].goGroup.SetActive(false);
            }

        }
    }



}
