/*
 * Lists the files in the "ui" folder under the persistent data path and keeps this object alive
 * across scene loads. It draws two debug buttons, each with a text field beside it. One loads a
 * moving-test stage by the typed level id. The other refreshes a monster in the current dungeon
 * stage by the typed id. Update polls rq and logs the name of the loaded GameObject once the load
 * finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetBundleTest : MonoBehaviour {
    string[] ab_urls;
    Dictionary<int, AssetBundle> ab_dict = new Dictionary<int, AssetBundle>();
    GameObject uiprefab = null;
    string m_levelId = "105";
    string m_mobId = "1050001";
    AssetBundleRequest rq = null;
	void Start () {

        string streamPath = Application.persistentDataPath + "/ui/";

        ab_urls = System.IO.Directory.GetFiles(streamPath);

        DontDestroyOnLoad(this.gameObject);

	}

    // Update is called once per frame
    void Update()
    {
        if(rq!=null && rq.isDone)
        {
            if (rq.asset != null)
            {
                uiprefab = rq.asset as GameObject;
                Debug.Log(uiprefab.name);
            }

            // Clearing rq stops a finished request from being handled again on later frames.
            rq = null;
        }
		
	}

    void OnGUI()
    {
        if (GUI.Button(new Rect(100, 100, 200, 50), "Moving Stage"))
        {
            int id = 105;
            int.TryParse(m_levelId, out id);
            MovingTestStage.LoadMovingTest(id);
        }
        m_levelId = GUI.TextField(new Rect(350, 100, 100, 50), m_levelId);

        if (GUI.Button(new Rect(100, 200, 200, 50), "Refresh Monster"))
        {
            int id = 1050001;
            int.TryParse(m_mobId, out id);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().RefreshMonster(id, EFighterType.Defencer, true, false, false);
        }
        m_mobId = GUI.TextField(new Rect(350, 200, 100, 50), m_mobId);
    }
}
