using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Engine
{
    // Tests of the engine stand-in rules the game's jobs rest on. The engine is one static world,
    // so every test that runs frames belongs to the "Engine" collection (never run in parallel).
    [Collection("Engine")]
    public class EngineRulesTests
    {
        public EngineRulesTests()
        {
            UnityEngine.Engine.Reset();
        }

        // A prefab of a window: the prefab list maps Win_EngineProbe to EngineProbeWin; its
        // serialized control field is filled with a blank child; code can look controls up by path.
        [Fact]
        public void PlaceholderPrefabCarriesItsComponentAndGrowsWhatIsLookedUp()
        {
            UnityEngine.Engine.AddPrefabRule("Win_*=*Win");
            GameObject prefab = Resources.Load<GameObject>("UI/Win_EngineProbe");

            Assert.Equal("Win_EngineProbe", prefab.name);
            Assert.False(prefab.activeInHierarchy);
            EngineProbeWin win = prefab.GetComponent<EngineProbeWin>();
            Assert.Equal(0, win.awakeCount);
            Assert.NotNull(win.closeButton);
            Assert.Same(prefab.transform, win.closeButton.transform.parent);

            Transform input = prefab.transform.Find("Go_Main/Go_Account/Ipf_Account");
            Assert.Equal("Ipf_Account", input.name);
            Assert.Same(input, prefab.transform.Find("Go_Main").Find("Go_Account/Ipf_Account"));
            Assert.NotNull(input.GetComponent<EngineProbeCounter>());
            Assert.Same(prefab, Resources.Load("UI/Win_EngineProbe"));

            GameObject plain = new GameObject("plain");
            Assert.Null(plain.transform.Find("Go_Main"));
            Assert.Null(plain.GetComponent<EngineProbeCounter>());
        }

        // Instantiate copies the hierarchy with new components and copied fields; references into the
        // copied hierarchy point at the copies; only the copy wakes.
        [Fact]
        public void InstantiateCopiesTheHierarchyAndRemapsReferences()
        {
            GameObject prefab = Resources.Load<GameObject>("Game/EngineProbeWin");
            EngineProbeWin template = prefab.GetComponent<EngineProbeWin>();
            template.title = "hello";
            template.items = new List<int> { 1, 2 };
            template.outside = new GameObject("outside").transform;

            GameObject copy = Object.Instantiate(prefab);
            EngineProbeWin win = copy.GetComponent<EngineProbeWin>();

            Assert.Equal("EngineProbeWin(Clone)", copy.name);
            Assert.True(copy.activeInHierarchy);
            Assert.NotSame(template, win);
            Assert.Equal("hello", win.title);
            Assert.Equal(new[] { 1, 2 }, win.items);
            Assert.NotSame(template.items, win.items);
            Assert.Same(copy.transform, win.closeButton.transform.parent);
            Assert.NotSame(template.closeButton, win.closeButton);
            Assert.Same(template.outside, win.outside);
            Assert.Equal(1, win.awakeCount);
            Assert.Equal(0, template.awakeCount);
            Assert.NotNull(copy.transform.Find("Go_Later"));
        }

        // Destroy takes effect at the end of the frame; then the object and its components compare
        // equal to null although the references are still there.
        [Fact]
        public void DestroyedObjectsAreNullAfterTheFrame()
        {
            GameObject go = new GameObject("victim");
            EngineProbeCounter counter = go.AddComponent<EngineProbeCounter>();
            GameObject child = new GameObject("child");
            child.transform.SetParent(go.transform);

            Object.Destroy(go);
            Assert.True(go != null);
            UnityEngine.Engine.Tick();

            Assert.True(go == null);
            Assert.False(go);
            Assert.True((object)go != null);
            Assert.True(counter == null);
            Assert.True(child == null);
            Assert.Equal(1, counter.destroyCount);
            Assert.Null(GameObject.Find("victim"));
        }

        // Loading a level clears the scene except what was marked DontDestroyOnLoad (with its children).
        [Fact]
        public void LoadingALevelKeepsOnlyPersistentObjects()
        {
            GameObject keep = new GameObject("keep");
            GameObject keptChild = new GameObject("keptChild");
            keptChild.transform.SetParent(keep.transform);
            Object.DontDestroyOnLoad(keep);
            GameObject gone = new GameObject("gone");

            Application.LoadLevel("Login");
            UnityEngine.Engine.Tick();

            Assert.True(keep != null);
            Assert.True(keptChild != null);
            Assert.True(gone == null);
            Assert.Equal("Login", Application.loadedLevelName);
        }
    }

    public class EngineProbeWin : MonoBehaviour
    {
        public string title;
        public List<int> items;
        public Transform outside;
        [SerializeField] internal EngineProbeCounter closeButton;
        public int awakeCount;

        private void Awake()
        {
            awakeCount++;
        }
    }

    public class EngineProbeCounter : MonoBehaviour
    {
        public int destroyCount;

        private void OnDestroy()
        {
            destroyCount++;
        }
    }
}
