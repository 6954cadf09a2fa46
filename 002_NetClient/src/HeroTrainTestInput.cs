/*
 * Test MonoBehaviour: pressing F opens HeroTrainWin for the current hero, but only once that hero
 * reaches HeroTrainTestSingleton.HEROTRAIN_DISPARK_LEVEL.
 */
using UnityEngine;

public class HeroTrainTestInput : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.F))
        {
            OpenHeroTrainWin();
        }

    }

    void OpenHeroTrainWin()
    {
        int heroId = HeroModule.BizHero.GetCurrentHero();
        if (HeroModule.BizHero.GetBoHero(heroId).level.Value >= HeroTrainTestSingleton.HEROTRAIN_DISPARK_LEVEL)
        {
            // Each open gets a fresh HeroTrainBiz, so no training state carries over between
            // windows.
            HeroTrainBiz trainBiz = new HeroTrainBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("HeroTrainWin", trainBiz);
        }
        else
        {
            CatDebugger.Log("英雄等级小于30级，培养功能暂未开放！");
        }        
    }
}
