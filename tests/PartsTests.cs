/*
 * Checks the game's building blocks: the three-phase StateMachine, interface lookups on
 * GameObjects, ScrollableList and ScrollableVertical layout, bonus scoring from leftover time,
 * Define's identifiers and their overrides, and the singleton bases across scene loads. Small
 * nested MonoBehaviours supply marker interfaces, an IScrollable data source and concrete
 * singletons. Phase builds logging state callbacks, and Node builds RectTransform nodes of a given
 * size centred on their parent. The layout tests register a 200 by 100 item prefab with the Host
 * and assert exact offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
    public interface IMark { }
    public interface IMore : IMark { }
    class Marked : MonoBehaviour, IMark { }
    class More : MonoBehaviour, IMore { }
    class Plain : MonoBehaviour { }
    /// <summary>
    /// Supplies three items and names each one after its index, so the order ScrollableVertical
    /// builds them in can be read from the names.
    /// </summary>
    class Feed : MonoBehaviour, IScrollable
    {
        public int GetAmountItem() => 3;
        public void ApplyItem(GameObject go, int type) => go.name = "item" + type;
    }
    /// <summary>
    /// Global must survive a scene load, while Local must be destroyed by one.
    /// </summary>
    class Global : GlobalMonoSingleton<Global> { }
    class Local : MonoBehaviourSingleton<Local> { }

    /// <summary>Logs its name and is done on every second call.</summary>
    static StateDelegate Phase(List<string> log, string name)
    {
        // Each returned closure captures its own counter, so every phase reports done on its 2nd,
        // 4th and later calls and takes two Executes.
        int calls = 0;
        return () => { log.Add(name); return ++calls % 2 == 0; };
    }

    static GameObject Node(string name, GameObject parent, float width, float height)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.offsetMin = new Vector2(-width / 2, -height / 2);
        rt.offsetMax = new Vector2(width / 2, height / 2);
        return go;
    }

    static GameObject Prefab()
    {
        GameObject item = Node("item", null, 200, 100);
        Host.RegisterPrefab("item", item);
        return item;
    }

    [Fact]
    public void StateMachinePhases()
    {
        List<string> log = new List<string>();
        StateMachine machine = new StateMachine();
        machine.ChangeState(Phase(log, "e1"), Phase(log, "r1"), Phase(log, "x1"));
        // Six calls finish enter, run and exit at two calls each; the last two log nothing, so a
        // finished state stays idle.
        for (int i = 0; i < 8; i++)
        {
            machine.Execute();
        }
        machine.ChangeState(Phase(log, "e2"), Phase(log, "r2"), Phase(log, "x2"));
        // These three calls log e2 e2 r2; the next ChangeState then plays out the interrupted
        // state's exit before the new state enters.
        for (int i = 0; i < 3; i++)
        {
            machine.Execute();
        }
        machine.ChangeState(Phase(log, "e3"), Phase(log, "r3"), null);
        // Five calls log x2 x2 from the interrupted state, then e3 e3 r3.
        for (int i = 0; i < 5; i++)
        {
            machine.Execute();
        }
        // A state with no exit gives way to the next one at once.
        machine.ChangeState(Phase(log, "e4"), Phase(log, "r4"), Phase(log, "x4"));
        machine.Execute();
        Assert.Equal("e1 e1 r1 r1 x1 x1 e2 e2 r2 x2 x2 e3 e3 r3 e4", string.Join(" ", log));
    }

    [Fact]
    public void GoExtensionsInterfaces()
    {
        GameObject root = new GameObject("root");
        Marked own = root.AddComponent<Marked>();
        root.AddComponent<Plain>();
        GameObject child = new GameObject("child");
        child.transform.SetParent(root.transform);
        More more = child.AddComponent<More>();
        GameObject off = new GameObject("off");
        off.transform.SetParent(root.transform);
        off.AddComponent<Marked>();
        off.SetActive(false);
        // The plain lookups see only the object itself, while the InChildren forms add active
        // children and skip the inactive child.
        Assert.Same(own, root.GetInterface<IMark>());
        Assert.Equal(new IMark[] { own }, root.GetInterfaces<IMark>());
        Assert.Equal(new IMark[] { own, more }, root.GetInterfacesInChildren<IMark>());
        Assert.Same(more, root.GetInterfaceInChildren<IMore>());
        Assert.Null(child.GetInterface<IScrollable>());
        // Asking for a class instead of an interface throws SystemException in all four lookups.
        Assert.Throws<SystemException>(() => root.GetInterface<Marked>());
        Assert.Throws<SystemException>(() => root.GetInterfaces<Marked>());
        Assert.Throws<SystemException>(() => root.GetInterfaceInChildren<Marked>());
        Assert.Throws<SystemException>(() => root.GetInterfacesInChildren<Marked>());
    }

    [Fact]
    public void ScrollableListGrid()
    {
        // Width 600 with 200-wide items gives 3 columns, and 7 items need 3 rows, so the height
        // becomes 300; item 4 sits in column 1, row 1, from (-100, -50) to (100, 50).
        GameObject list = Node("list", null, 600, 10);
        ScrollableList scroll = list.AddComponent<ScrollableList>();
        scroll.itemPrefab = Prefab();
        scroll.itemCount = 7;
        scroll.columnCount = 3;
        Host.Frame();
        Assert.Equal(300f, list.GetComponent<RectTransform>().rect.height);
        Assert.Equal(7, list.transform.childCount);
        for (int i = 0; i < 7; i++)
        {
            RectTransform rt = list.transform.GetChild(i).GetComponent<RectTransform>();
            Assert.Equal(new Vector2(-300 + 200 * (i % 3), 50 - 100 * (i / 3)), rt.offsetMin);
            Assert.Equal(new Vector2(-100 + 200 * (i % 3), 150 - 100 * (i / 3)), rt.offsetMax);
        }
    }

    [Fact]
    public void ScrollableVerticalFromParent()
    {
        GameObject root = new GameObject("root");
        // The root starts inactive so that activation triggers the build, and ScrollableVertical
        // takes its IScrollable from the parent's Feed.
        root.SetActive(false);
        root.AddComponent<Feed>();
        GameObject list = Node("list", root, 200, 10);
        list.AddComponent<ScrollableVertical>().itemPrefab = Prefab();
        // The second pass proves that reactivating rebuilds the same three items instead of adding
        // more, and that deactivating hides them.
        for (int pass = 0; pass < 2; pass++)
        {
            root.SetActive(true);
            Assert.Equal(300f, list.GetComponent<RectTransform>().rect.height);
            Transform[] items = list.transform.Cast<Transform>().ToArray();
            Assert.Equal(new[] { "item0", "item1", "item2" }, items.Select(t => t.name));
            Assert.Equal(new[] { 50f, -50f, -150f }, items.Select(t => t.GetComponent<RectTransform>().offsetMin.y));
            root.SetActive(false);
            Assert.DoesNotContain(items, t => t.gameObject.activeSelf);
        }
    }

    [Fact]
    public void BonusScore()
    {
        Board board = Play();
        int total = Player.Instance.ScoreTotal;
        // Each call takes one step of time and adds SCORE_STEP; the 1 left after two calls earns
        // nothing and ends the level with the win panel.
        board.TimeLevel = Define.BONUS_TIME_SCORE_STEP * 2 + 1;
        board.UpdateBonusScore();
        board.UpdateBonusScore();
        Assert.Equal(1f, board.TimeLevel);
        Assert.Equal(total + 2 * Define.SCORE_STEP, Player.Instance.ScoreTotal);
        Assert.Null(Open<PanelWinControl>());
        board.UpdateBonusScore();
        Assert.Equal(0f, board.TimeLevel);
        Assert.Equal(total + 2 * Define.SCORE_STEP, Player.Instance.ScoreTotal);
        Assert.NotNull(Open<PanelWinControl>());
    }

    [Fact]
    public void DefineIds()
    {
        Assert.Equal(GAME.ANIMAL_EASY_ANDROID, Define.Game);
        Assert.EndsWith(".animal.easy", Define.PackageName());
        Assert.Equal("UNITY_GAME_ID_ANIMAL_EASY", Define.UnityGameID());
        Assert.Equal("ADMOB_BANNER_ID_ANIMAL_EASY", Define.AdmodBannerID());
        Assert.Equal("ADMOB_INTERSTITIAL_ID_ANIMAL_EASY", Define.AdmodInterstitialID());
        // Values stored on the Player take precedence over the fixed IDs in Define.
        Player.Instance.AdmodBannerID = "banner";
        Player.Instance.AdmodInterstitialID = "interstitial";
        Assert.Equal("banner", Define.AdmodBannerID());
        Assert.Equal("interstitial", Define.AdmodInterstitialID());
    }

    [Fact]
    public void Singletons()
    {
        Global global = new GameObject("global").AddComponent<Global>();
        GameObject copy = new GameObject("copy");
        copy.AddComponent<Global>();
        Local local = new GameObject("local").AddComponent<Local>();
        Host.Frame();
        // The second Global destroys its own GameObject, which then compares as false.
        Assert.False(copy);
        Assert.Same(local, Local.Instance);
        Host.RegisterScene("Next", () => { });
        Host.LoadScene("Next");
        Assert.Same(global, Global.instance);
        Assert.False(local);
        // The static field read through reflection must be cleared once the scene load has
        // destroyed Local.
        Assert.Null(typeof(LocalMonoSingleton<Local>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
    }
}
