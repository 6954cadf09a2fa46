/*
 * Singleton that holds the main city's building id list and area id. It also exposes
 * BuildAllEvent, whose add and remove accessors combine handlers into the private BuildEvent
 * delegate; Init and UnInit do nothing.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 主城管理器
/// </summary>
public class MainCityMgr : Singleton<MainCityMgr>
{
    public List<int> BuildingList = new List<int>();
    public int AreaID = 1;
    
    public void Init()
    {
    }
    public void UnInit()
    {
    }
    public delegate void BuildHandler(List<int> _buildingList);

    private BuildHandler BuildEvent;

    public event BuildHandler BuildAllEvent
    {
        add
        {
            this.BuildEvent = (BuildHandler)Delegate.Combine(this.BuildEvent, value);
        }
        remove
        {
            this.BuildEvent = (BuildHandler)Delegate.Remove(this.BuildEvent, value);
        }
    }
}
