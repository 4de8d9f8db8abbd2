// The start program: does the Unity editor's/player's part (builds the scene and prefabs, runs
// frames, types input, prints the screen). This file builds the prefabs and the Gameplay scene as
// the Inspector would have stored them.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Program calls Register before Host.LoadScene("Gameplay"). Register stores every prefab under its
/// resource path and hands over BuildScene. BuildScene lays out the canvas, and ScreenPrinter and
/// Program read it back through Board.Instance and BaseObjects.
/// </summary>
public static class GameplayScene
{
    /// <summary>Names of the canvas children that belong to the scene itself (not panels).</summary>
    public static readonly string[] BaseObjects = { "Board", "Hud", "AppStore" };

    /// <summary>
    /// Each prefab is stored under the path the game code loads it by. For example, Program's open
    /// command loads "Refaps/Component/PanelExit" through Resources.Load, using the same path as
    /// here.
    /// </summary>
    public static void Register()
    {
        // C is the shared folder prefix, so component prefabs land at paths such as
        // Refaps/Component/PanelWin.
        const string C = "Refaps/Component/";
        // The base ConfirmDialog is built through the generic Dialog with the base type itself.
        // ConfirmBonus below reuses Dialog with its subclass and then adds its own fields.
        Asset(C + "ConfirmDialog", Dialog<ConfirmDialog>("ConfirmDialog"));
        Asset(C + "ConfirmBonus", ConfirmBonus());
        Asset(C + "PanelWin", PanelWin());
        Asset(C + "PanelLose", PanelLose());
        Asset(C + "PanelPause", PanelPause());
        Asset(C + "PanelHelp", PanelHelp());
        Asset(C + "PanelRanking", PanelRanking());
        Asset(C + "PanelCollectionDragonBall", PanelCollection());
        Asset(C + "PanelIAPShop", PanelIAPShop());
        Asset(C + "PanelExit", PanelExit());
        // The two line prefabs are thin bars one cell long: LineW is CELL_WIDTH wide and 8 high,
        // and LineH is 8 wide and CELL_HEIGHT high.
        Asset(C + "LineW", Line("LineW", Define.CELL_WIDTH, 8));
        Asset(C + "LineH", Line("LineH", 8, Define.CELL_HEIGHT));
        // Easy and Hard are built the same way by Animal; only their root name and their path
        // differ.
        Asset("Refaps/Animal/Easy", Animal("Easy"));
        Asset("Refaps/Animal/Hard", Animal("Hard"));
        // BuildScene is passed here, not called, so none of the scene's objects exist until Host
        // runs it for "Gameplay".
        Host.RegisterScene("Gameplay", BuildScene);
    }

    #region scene
    /// <summary>
    /// Three base children go under one canvas: Board, Hud and AppStore, the names listed in
    /// BaseObjects, which ScreenPrinter uses to tell them apart from panels. The managers that live
    /// outside the canvas are created afterwards.
    /// </summary>
    static void BuildScene()
    {
        // The canvas is built inactive, so every Awake/OnEnable below sees its fields set.
        GameObject canvas = new GameObject("Canvas");
        canvas.SetActive(false);
        Fill(canvas);

        // The board fills the canvas. Its tiles go under the separate Tiles child, which
        // ParentTranformPikachu points at and which ScreenPrinter's Walk skips when it lists
        // buttons.
        GameObject boardGo = Node("Board", canvas);
        Fill(boardGo);
        Board board = boardGo.AddComponent<Board>();
        GameObject tiles = Node("Tiles", boardGo);
        Fill(tiles);
        // Panels and dialogs are spawned under ParentTranformCanvas (AdsManager and Program both
        // spawn into it), and ScreenPrinter reads its children to find the open panels.
        board.ParentTranformCanvas = canvas.transform;
        board.ParentTranformPikachu = tiles.transform;
        board.TextLevel = Label(boardGo, "TextLevel", "");
        board.TextPairable = Label(boardGo, "TextPairable", "");
        // The time bar is a bare Image; the board is given its Transform, not the Image itself.
        GameObject timeBar = Node("ImageTimeProgress", boardGo);
        timeBar.AddComponent<Image>();
        board.ImageTimeProgress = timeBar.transform;
        // Each booster button shows its count as its label text ("Free", then "0"), and
        // ScreenPrinter.Count reads these labels back as the counts.
        board.ButtonBonus = Btn(boardGo, "ButtonBonus", "Free", board, "ButtonBonus_OnClick");
        board.ButtonHint = Btn(boardGo, "ButtonHint", "0", board, "ButtonHint_OnClick");
        board.ButtonBomb = Btn(boardGo, "ButtonBomb", "0", board, "ButtonBomb_OnClick");
        board.ButtonTimePlus = Btn(boardGo, "ButtonTimePlus", "0", board, "ButtonTimePlus_OnClick");
        board.ButtonRefesh = Btn(boardGo, "ButtonRefesh", "0", board, "ButtonRefesh_OnClick");

        GameObject hudGo = Node("Hud", canvas);
        Fill(hudGo);
        HudControl hud = hudGo.AddComponent<HudControl>();
        // Each HUD button is named Button+name and wired to Button+name+_OnClick on HudControl;
        // for example, Pause gives ButtonPause calling ButtonPause_OnClick. None of them has a
        // label, so typed input can match them only by name.
        foreach (string name in new[] { "Pause", "Restart", "Help", "Rate", "Facebook", "IAPShop", "Exit", "Ranking", "Collection" })
        {
            Button b = Btn(hudGo, "Button" + name, null, hud, "Button" + name + "_OnClick");
            // Only the Collection button is kept on HudControl, and it is stored as a GameObject
            // rather than a Button.
            if (name == "Collection")
            {
                hud.ButtonCollection = b.gameObject;
            }
            if (name == "Exit")
            {
                // The back key clicks Exit, whose handler asks through BackKeyConfirmExit.
                b.gameObject.AddComponent<AndroidBackButton>();
            }
        }

        GameObject storeGo = Node("AppStore", canvas);
        AppStore store = storeGo.AddComponent<AppStore>();
        // ButtonGift has no label and calls ShowDialogRewardAds on the store. ButtonMore is wired
        // but is not stored on any field.
        store.ButtonGift = Btn(storeGo, "ButtonGift", null, store, "ShowDialogRewardAds");
        Btn(storeGo, "ButtonMore", "More", store, "More");

        canvas.SetActive(true);

        // The sound object is active, so SoundManager's Awake runs inside AddComponent; the
        // AudioSource is added first so that it already exists at that point. The other three
        // managers are standalone roots with no fields set.
        GameObject sound = new GameObject("SoundManager");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>();
        new GameObject("ReignIAP").AddComponent<ReignIAP>();
        new GameObject("OnlineController").AddComponent<OnlineController>();
        new GameObject("AdModAds").AddComponent<AdModAds>();
    }
    #endregion

    #region prefabs
    /// <summary>
    /// Builds the shared dialog layout for ConfirmDialog or any subclass: a title and content text,
    /// then three labelled buttons. Passing a null target makes Btn skip Host.Wire, so these
    /// buttons are left unwired.
    /// </summary>
    static GameObject Dialog<T>(string name) where T : ConfirmDialog
    {
        GameObject root = Root(name);
        T dialog = root.AddComponent<T>();
        dialog.TextTittle = Label(root, "TextTittle", "");
        dialog.TextContent = Label(root, "TextContent", "");
        // The dialog's code wires these three at Show.
        dialog.ButtonConfirm = Btn(root, "ButtonConfirm", "OK", null, null);
        dialog.ButtonYes = Btn(root, "ButtonYes", "Yes", null, null);
        dialog.ButtonNo = Btn(root, "ButtonNo", "No", null, null);
        return root;
    }

    /// <summary>
    /// Starts from the full dialog layout with a ConfirmBonus component, fetches that component
    /// back, and adds four booster pictures plus an amount text preset to "+10".
    /// </summary>
    static GameObject ConfirmBonus()
    {
        GameObject root = Dialog<ConfirmBonus>("ConfirmBonus");
        ConfirmBonus bonus = root.GetComponent<ConfirmBonus>();
        bonus.ImageHint = Picture(root, "ImageHint");
        bonus.ImageBomb = Picture(root, "ImageBomb");
        bonus.ImageTime = Picture(root, "ImageTime");
        bonus.ImageRefesh = Picture(root, "ImageRefesh");
        bonus.TextAmount = Label(root, "TextAmount", "+10");
        return root;
    }

    /// <summary>
    /// TextWin is fixed text and is not stored anywhere; only TextScore is handed to the control to
    /// fill in.
    /// </summary>
    static GameObject PanelWin()
    {
        GameObject root = Root("PanelWin");
        PanelWinControl control = root.AddComponent<PanelWinControl>();
        Label(root, "TextWin", "Level clear! Score:");
        control.TextScore = Label(root, "TextScore", "");
        Btn(root, "ButtonNext", "Next", control, "ButtonNext_OnClick");
        return root;
    }

    /// <summary>
    /// Replay calls TriggerLoadSceneGameplay on the control, not a handler ending in _OnClick.
    /// </summary>
    static GameObject PanelLose()
    {
        GameObject root = Root("PanelLose");
        PanelLoseControl control = root.AddComponent<PanelLoseControl>();
        Label(root, "TextLose", "Time is up!");
        Btn(root, "ButtonReplay", "Replay", control, "TriggerLoadSceneGameplay");
        return root;
    }

    /// <summary>
    /// Shared start for the closable panels: it adds the control T and an unlabelled ButtonClose,
    /// wired by name to T's ButtonClose_OnClick. Callers fetch T back with GetComponent to set its
    /// fields.
    /// </summary>
    static GameObject PanelWithClose<T>(string name) where T : MonoBehaviour
    {
        GameObject root = Root(name);
        T control = root.AddComponent<T>();
        Btn(root, "ButtonClose", null, control, "ButtonClose_OnClick");
        return root;
    }

    /// <summary>
    /// PanelPauseControl's OnEnable stops time each time this panel is activated, and its close
    /// handler restores time and sound.
    /// </summary>
    static GameObject PanelPause()
    {
        GameObject root = PanelWithClose<PanelPauseControl>("PanelPause");
        Label(root, "TextPause", "Paused");
        return root;
    }

    static GameObject PanelHelp()
    {
        GameObject root = PanelWithClose<PanelHelpControl>("PanelHelp");
        root.GetComponent<PanelHelpControl>().TextHelp1 = Label(root, "TextHelp1", "");
        return root;
    }

    static GameObject PanelRanking()
    {
        GameObject root = PanelWithClose<PanelRankingControl>("PanelRanking");
        root.GetComponent<PanelRankingControl>().TextRank = Label(root, "TextRank", "");
        return root;
    }

    /// <summary>
    /// Makes one CollectionItem per listed ID, each a picture named CollectionItem+ID with its own
    /// Text child; for example, ID 20 gives CollectionItem20 with ci.ID = 20.
    /// </summary>
    static GameObject PanelCollection()
    {
        GameObject root = PanelWithClose<PanelCollectionDragonBall>("PanelCollectionDragonBall");
        foreach (int id in new[] { 1, 20, 40, 77 })
        {
            GameObject item = Picture(root, "CollectionItem" + id);
            CollectionItem ci = item.AddComponent<CollectionItem>();
            ci.ID = id;
            ci.text = Label(item, "Text", "");
        }
        return root;
    }

    static GameObject PanelIAPShop()
    {
        GameObject root = PanelWithClose<PanelIAPShopControl>("PanelIAPShop");
        PanelIAPShopControl control = root.GetComponent<PanelIAPShopControl>();
        control.TextTittle = Label(root, "TextTittle", "");
        control.TextRemoveAds = Label(root, "TextRemoveAds", "");
        GameObject list = Node("List", root);
        // Both anchors share x = 0.5 and the offsets are zero, so the list is a zero-width strip
        // through the centre running from 15% to 85% of the panel's height.
        Anchor(list, 0.5f, 0.15f, 0.5f, 0.85f);
        Scrollable scroll = list.AddComponent<Scrollable>();
        // The list points back at the panel root through mIScrollable, lays out one horizontal
        // row, and gets the PackIAP card as its item prefab.
        scroll.mIScrollable = root;
        scroll.ItemPrefab = PackIAPItem();
        scroll.Horizontal = true;
        scroll.RownCount = 1;
        return root;
    }

    /// <summary>
    /// Builds a fixed 300×450 card. The ribbon and the promotion text under it are built inactive,
    /// so both start hidden.
    /// </summary>
    static GameObject PackIAPItem()
    {
        GameObject root = Root("PackIAP");
        Size(root, 300, 450);
        PackIAPControl pack = root.AddComponent<PackIAPControl>();
        GameObject ribbon = Picture(root, "ImageRibbon");
        ribbon.SetActive(false);
        pack.ImageRibbon = ribbon.GetComponent<Image>();
        pack.TextPromotion = Label(ribbon, "TextPromotion", "");
        pack.TextAmountHint = Label(root, "TextAmountHint", "");
        pack.TextAmountBomb = Label(root, "TextAmountBomb", "");
        pack.TextAmountTime = Label(root, "TextAmountTime", "");
        pack.TextAmountRefesh = Label(root, "TextAmountRefesh", "");
        pack.TextPercentMore = Label(root, "TextPercentMore", "");
        // TextPrice is the child Text of ButtonBuy, so the price becomes that button's label.
        // ScreenPrinter shows it as ButtonBuy[price], and typed input can match the card by Buy or
        // by its price text.
        pack.TextPrice = Label(Btn(root, "ButtonBuy", null, pack, "ButtonBuy_OnClick").gameObject, "TextPrice", "");
        // The card is registered as its own asset here, at Refaps/Component/PackIAP, so it is also
        // activated; the same object is the list's ItemPrefab.
        Asset("Refaps/Component/PackIAP", root);
        return root;
    }

    static GameObject PanelExit()
    {
        GameObject root = Root("PanelExit");
        PanelExitControl control = root.AddComponent<PanelExitControl>();
        Btn(root, "ButtonExit", "Exit", control, "ButtonExit_OnClick");
        Btn(root, "ButtonCancle", "Cancel", control, "ButtonCancle_OnClick");
        GameObject list = Node("List", root);
        // The anchors span 30%–70% of the width at a single height of 50%, with zero offsets, so
        // the list starts as a horizontal line at mid-height.
        Anchor(list, 0.3f, 0.5f, 0.7f, 0.5f);
        list.AddComponent<ScrollableVertical>().itemPrefab = PromotionItem();
        return root;
    }

    /// <summary>
    /// Builds a 400×400 card whose root is itself the button. It is wired directly with Host.Wire
    /// because Btn would make a child instead; promotion.image is the Image on the child, not on
    /// the root.
    /// </summary>
    static GameObject PromotionItem()
    {
        GameObject root = Root("ButtonPromotion");
        Size(root, 400, 400);
        PromotionGame promotion = root.AddComponent<PromotionGame>();
        Host.Wire(root.AddComponent<Button>(), promotion, "ButtonPromotion_OnClick");
        promotion.image = Picture(root, "Image").GetComponent<Image>();
        Asset("Refaps/Component/PromotionGame", root);
        return root;
    }

    /// <summary>
    /// Size centres the bar on its parent and gives it exactly width×height.
    /// </summary>
    static GameObject Line(string name, int width, int height)
    {
        GameObject root = Root(name);
        Size(root, width, height);
        root.AddComponent<Image>();
        return root;
    }

    /// <summary>
    /// Builds a one-cell tile prefab whose root is the clickable button; Program clicks it through
    /// GetComponent&lt;Button&gt;. The three animator states last 1 s, 0.2 s and 0.5 s, and only
    /// PikachuBomb names a callback. ScreenPrinter tests for the PikachuHint state to mark a hint.
    /// </summary>
    static GameObject Animal(string name)
    {
        GameObject root = Root(name);
        Size(root, Define.CELL_WIDTH, Define.CELL_HEIGHT);
        root.AddComponent<Image>();
        Button button = root.AddComponent<Button>();
        Animator animator = root.AddComponent<Animator>();
        animator.AddState("PikachuHint", 1f);
        animator.AddState("PikachuPair", 0.2f);
        animator.AddState("PikachuBomb", 0.5f, "TriggerBombDone");
        Host.Wire(button, root.AddComponent<PikachuControl>(), "ButtonPikachu_OnClick");
        Picture(root, "Icon");
        return root;
    }
    #endregion

    #region helpers
    /// <summary>A prefab root: built inactive so no life cycle runs while it is assembled.</summary>
    static GameObject Root(string name)
    {
        // Fill anchors the root to its parent's full rect, so a copy placed under the canvas
        // covers all of it.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        Fill(go);
        return go;
    }

    static void Asset(string path, GameObject root)
    {
        // Every builder returns an inactive root, and this is the only place that activates it,
        // right after RegisterPrefab receives it.
        Host.RegisterPrefab(path, root);
        // Prefab assets are stored active; as an asset it gets no life cycle.
        root.SetActive(true);
    }

    static GameObject Node(string name, GameObject parent)
    {
        // The new child gets no anchors here; callers that need a layout call Anchor, Fill or Size
        // on it.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static Text Label(GameObject parent, string name, string text)
    {
        // An empty text makes ScreenPrinter.Walk skip the label until code fills it in.
        Text label = Node(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Picture(GameObject parent, string name)
    {
        GameObject go = Node(name, parent);
        go.AddComponent<Image>();
        return go;
    }

    /// <summary>A button named after its handler, with a child Text when it shows a label.</summary>
    static Button Btn(GameObject parent, string name, string label, Object target, string method)
    {
        Button button = Node(name, parent).AddComponent<Button>();
        // A null label means the button has no child Text, so Program.Label returns null and the
        // button can be matched only by its name.
        if (label != null)
        {
            Label(button.gameObject, "Text", label);
        }
        // The three ConfirmDialog buttons pass a null target, which leaves them unwired here.
        if (target != null)
        {
            Host.Wire(button, target, method);
        }
        return button;
    }

    static void Anchor(GameObject go, float x0, float y0, float x1, float y1)
    {
        // Setting both anchors and zeroing both offsets makes the rect match the anchor box
        // exactly. For example, (0,0,1,1) fills the parent, while equal minimum and maximum values
        // give a zero-size point that Size then widens.
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.anchorMin = new Vector2(x0, y0);
        rt.anchorMax = new Vector2(x1, y1);
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;
    }

    static void Fill(GameObject go)
    {
        Anchor(go, 0f, 0f, 1f, 1f);
    }

    static void Size(GameObject go, float width, float height)
    {
        Anchor(go, 0.5f, 0.5f, 0.5f, 0.5f);
        RectTransform rt = go.GetComponent<RectTransform>();
        // Offsets are plus or minus half the size around the centred anchor; for example, 300×450
        // gives offsetMin (-150,-225) and offsetMax (150,225).
        rt.offsetMin = new Vector2(-width / 2f, -height / 2f);
        rt.offsetMax = new Vector2(width / 2f, height / 2f);
    }
    #endregion
}
