/*
 * Saves one navigation path point, at this object's position, under an id in the owning stage's
 * range (stage id * 10000 + id % 10000), and deletes it through a DataService.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NavigationPathDesigner : MonoBehaviour
{
    [HideInInspector]
    public NavigationPathData data;
    [HideInInspector]
    public StageDesigner stageDesigner;

    void Reset()
    {
        if (data == null)
        {
            data = new NavigationPathData();
        }
    }

    public int SaveData(DataService _ds)
    {
        data.id = stageDesigner.stageData.Id * 10000 + data.id % 10000;
        data.position = transform.position;
        _ds.CreateTable<NavigationPathData>();
        return _ds.Save(data, data.id);
    }

    public int DeleteData(DataService _ds)
    {
        return _ds.Delete(data);
    }
}
