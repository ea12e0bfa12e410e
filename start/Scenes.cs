/*
 * Builds the game's two scenes in code, object by object, because the Unity scenes are not part
 * of the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the GameScene and the BossScene entirely in code: Register hands each builder to Engine
/// under its scene name, and each builder creates GameObjects, adds components in a fixed order and
/// fills their public fields. Small helpers create an object, attach the listed component types,
/// place it and return it so calls can nest and chain. Tap and Trigger bind handlers to UI events
/// by target object and method name. In the game scene, objects made early are kept in locals and
/// wired into later ones. Canvases are filled and then deactivated, and their cross-links to
/// buttons and the camera are set last, once every canvas exists.
/// </summary>
public static class Scenes
{
    /// <summary>The game-server stand-in's port: $RANKING_PORT, or 3000.</summary>
    public static int Port => int.TryParse(Environment.GetEnvironmentVariable("RANKING_PORT"), out int p) ? p : 3000;

    public static void Register()
    {
        // Only the builder delegate is handed over here, so nothing in either scene is created
        // until Engine invokes it.
        Engine.RegisterScene("GameScene", BuildGameScene);
        Engine.RegisterScene("BossScene", BuildBossScene);
    }

    /// <summary>
    /// Short aliases for the two UI graphic types that most calls below pass as their first
    /// component.
    /// </summary>
    static readonly Type Img = typeof(Image), Txt = typeof(Text);
    /// <summary>
    /// Short aliases for the pointer events used in the Trigger calls of both scenes.
    /// </summary>
    const EventTriggerType Down = EventTriggerType.PointerDown, Up = EventTriggerType.PointerUp, Exit = EventTriggerType.PointerExit;

    static GameObject Make(string name, GameObject parent, params Type[] comps)
    {
        var go = new GameObject(name);
        // Passing false as worldPositionStays keeps the local position, rotation and scale the
        // child already has, so later localPosition values are relative to the parent.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        // Components are added in the order given. GetComponent lookups later rely only on the
        // type being present, not on its position.
        foreach (var t in comps) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Same as Make, but also places the object at (x, y) in its parent's space and sets its
    /// RectTransform size to w by h.
    /// </summary>
    static GameObject UI(string name, GameObject parent, float x, float y, float w, float h, params Type[] comps)
    {
        var go = Make(name, parent, comps);
        go.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }

    /// <summary>
    /// The requested type T is appended after the other components, so T is added last and can rely
    /// on components such as Image already being present. The T instance is returned instead of the
    /// GameObject.
    /// </summary>
    static T UI<T>(string name, GameObject parent, float x, float y, float w, float h, params Type[] comps) where T : Component =>
        UI(name, parent, x, y, w, h, comps.Append(typeof(T)).ToArray()).GetComponent<T>();
    static T Make<T>(string name, GameObject parent, params Type[] comps) where T : Component => Make(name, parent, comps.Append(typeof(T)).ToArray()).GetComponent<T>();
    /// <summary>
    /// Builds a root canvas that also carries T and returns that component, e.g. the
    /// TransitionManager on TransitionCanvas.
    /// </summary>
    static T Root<T>(string name) where T : Component => Root(name, typeof(T)).GetComponent<T>();

    /// <summary>
    /// The SpriteRenderer is always added first. The sprite is loaded from the object's own name,
    /// so "oilEffect" loads "Sprites/oilEffect" and renaming an object also changes which sprite it
    /// gets.
    /// </summary>
    static GameObject SpriteObject(string name, GameObject parent, float x, float y, params Type[] comps)
    {
        var go = Make(name, parent, new[] { typeof(SpriteRenderer) }.Concat(comps).ToArray());
        go.transform.localPosition = new Vector3(x, y, 0);
        // Resources.Load returns null when no sprite exists at that path, which leaves the
        // renderer without a sprite.
        go.GetComponent<SpriteRenderer>().sprite = LoadSprite("Sprites/" + name);
        return go;
    }

    /// <summary>
    /// Creates a Text plus Localize pair and sets the localization term. Any extra components
    /// follow those two.
    /// </summary>
    static GameObject Label(string name, GameObject parent, float x, float y, float w, float h, string term, params Type[] extra)
    {
        var go = UI(name, parent, x, y, w, h, new[] { Txt, typeof(Localize) }.Concat(extra).ToArray());
        go.GetComponent<Localize>().Term = term;
        return go;
    }

    /// <summary>
    /// Top-level canvases have no parent and each gets a GraphicRaycaster, so its UI can receive
    /// pointer events.
    /// </summary>
    static GameObject Root(string name, params Type[] extra)
    {
        var go = Make(name, null, new[] { typeof(Canvas), typeof(GraphicRaycaster) }.Concat(extra).ToArray());
        go.transform.localPosition = new Vector3(960, 540, 0);
        return go;
    }

    /// <summary>
    /// Registers the object with Engine as a prefab and returns the same object, so the call can
    /// wrap a builder expression inline.
    /// </summary>
    static GameObject Prefab(GameObject go) { Engine.MakePrefab(go); return go; }
    static Sprite LoadSprite(string path) => Resources.Load<Sprite>(path);
    /// <summary>
    /// Z stays 1. The many calls with x and y both 0 create objects that start collapsed on screen.
    /// </summary>
    static GameObject Scale(GameObject go, float x, float y) { go.transform.localScale = new Vector3(x, y, 1); return go; }
    /// <summary>
    /// Applies to every Graphic on the object itself, not on its children. Alpha 0 makes a Text or
    /// Image invisible while it stays active.
    /// </summary>
    static void SetColor(GameObject go, Color c) { foreach (var g in go.GetComponents<Graphic>()) g.color = c; }
    /// <summary>
    /// Only the object's own Graphics are changed. Children need their own calls, as done for the
    /// stage button.
    /// </summary>
    static void NoRaycast(GameObject go) { foreach (var g in go.GetComponents<Graphic>()) g.raycastTarget = false; }

    /// <summary>
    /// Reuses a Button already on the object, or adds one, and then appends the named method of
    /// target as a persistent click listener. Calling it twice on one object therefore adds two
    /// listeners.
    /// </summary>
    static GameObject Tap(GameObject go, Object target, string method)
    {
        var b = go.GetComponent<Button>() ?? go.AddComponent<Button>();
        b.onClick.AddPersistentListener(target, method);
        return go;
    }

    /// <summary>
    /// Default size is 140 by 120, and every such button gets an Image.
    /// </summary>
    static GameObject Button(string name, GameObject parent, float x, float y, Object target, string method, float w = 140, float h = 120) =>
        Tap(UI(name, parent, x, y, w, h, Img), target, method);

    /// <summary>
    /// Each (event type, method) pair becomes one entry on a single EventTrigger, so one object can
    /// react to down, up and exit separately.
    /// </summary>
    static void Trigger(GameObject go, Object target, params (EventTriggerType type, string method)[] calls)
    {
        var t = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
        foreach (var c in calls) t.Add(c.type, target, c.method);
    }

    /// <summary>
    /// The close button carries its own OpenCloseShopFrame whose ShopCanvas is the canvas it sits
    /// in, so its CloseFrame handler acts on that same canvas.
    /// </summary>
    static GameObject CloseButton(string name, GameObject canvas, float x, float y)
    {
        var go = UI(name, canvas, x, y, 120, 120, Img, typeof(OpenCloseShopFrame));
        go.GetComponent<OpenCloseShopFrame>().ShopCanvas = canvas;
        return Tap(go, go.GetComponent<OpenCloseShopFrame>(), "CloseFrame");
    }

    /// <summary>
    /// Both scenes call this first: a System object holding RelicManager, and a SaveManager that is
    /// given that object.
    /// </summary>
    static void SaveObjects()
    {
        var system = Make("System", null, typeof(RelicManager));
        Make<SaveManager>("SaveManager", null).SystemObject = system;
    }

    static void Transition()
    {
        var transition = Root<TransitionManager>("TransitionCanvas");
        // The 150 by 150 panel starts at zero scale and becomes the transition prefab. squareSize
        // is set separately to 120.
        transition.transitionPrefab = Prefab(Scale(UI("transitionPanel", null, 0, 0, 150, 150, Img), 0, 0));
        transition.squareSize = 120;
    }

    /// <summary>
    /// Order matters inside this method: locals such as oilEffect, recallEffect, shopButton,
    /// settingButton, online and camp are created before the code that wires them into other
    /// objects.
    /// </summary>
    static void BuildGameScene()
    {
        SaveObjects();
        Make("CSVDataManager", null, typeof(CSVDataManager));
        var online = Make<OnlineManager>("OnlineManager", null);
        // Uses the same Port value as the start-up code, so the client addresses the local server
        // on $RANKING_PORT or 3000.
        online.serverAddress = "http://127.0.0.1:" + Port + "/";
        Make("AdmobManager", null, typeof(AdmobManager));
        // Four AudioSources are added before SfxManager, so the manager finds all four already on
        // the object.
        Make("Sfx", null, typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(SfxManager));
        Make("Bgm", null, typeof(AudioSource), typeof(BgmSystem));
        Make("FrameRateManager", null, typeof(FrameRateManager));
        var pooler = Make<ObjectPooler>("ObjectPooler", null);
        var oilEffect = Prefab(SpriteObject("oilEffect", null, 0, 0, typeof(OilEffectScript)));
        // Pool prefabs in order: index 0 is the floating money text, index 1 the oil effect. The
        // oil effect prefab is the same object later given to TouchManager.
        pooler.poolingPrefab = new[] { Prefab(UI("earnMoneyEffect", null, 0, 0, 300, 60, Txt, typeof(EarnMoneyEffectScript))), oilEffect };
        // The pool starts with an empty list and no pooled objects.
        pooler.pooledObjects = new List<GameObject>();
        Make("EarnMoneyEffectManager", null, typeof(EarnMoneyEffectManager));
        Transition();

        var popups = Root("PopupCanvas", typeof(PopupManager));
        // Every popup is a 900 by 600 Image on PopupCanvas that starts at zero scale, with any
        // scripts added after the Image.
        GameObject Popup(string name, params Type[] comps) => Scale(UI(name, popups, 0, 0, 900, 600, new[] { Img }.Concat(comps).ToArray()), 0, 0);
        // Adds a ClosePopup button 200 units below the popup's centre and wires its click to
        // ClosePopUp on that same button.
        GameObject Closable(string name)
        {
            var p = Popup(name);
            var close = UI<ClosePopup>(name + "Close", p, 0, -200, 250, 100, Img);
            Tap(close.gameObject, close, "ClosePopUp");
            return p;
        }
        var painting = Popup("PaintingPopup", typeof(PaintingPopup));
        // The buy and close buttons sit symmetrically at x = -150 and 150, both 200 below the
        // centre. The chest buttons follow the same layout.
        Button("PaintingPopupBuy", painting, -150, -200, painting.GetComponent<PaintingPopup>(), "Purchase", 250, 100);
        Button("PaintingPopupClose", painting, 150, -200, painting.GetComponent<PaintingPopup>(), "HidePopUp", 250, 100);
        var chest = Popup("ChestPopup", typeof(ChestPopup));
        Button("ChestWatchAd", chest, -150, -200, chest.GetComponent<ChestPopup>(), "WatchAds", 250, 100);
        Button("ChestCancel", chest, 150, -200, chest.GetComponent<ChestPopup>(), "Cancel", 250, 100);
        // Six popups, in this order: painting, chest, then the four closable message popups.
        popups.GetComponent<PopupManager>().popupObjects = new[] { painting, chest, Closable("FailPopup"), Closable("RegisterFailPopup"),
            Closable("RegisterFailDueToIdPopup"), Closable("SaveDataSuccessPopup") };

        var relicDisplay = Root<RelicDisplayManager>("RelicDisplayCanvas");
        // The chained assignment stores the frame on RelicDisplayManager and keeps it in a local
        // for the children built next.
        var frame = relicDisplay.targetFrame = UI("RelicDisplayFrame", relicDisplay.gameObject, 0, 0, 800, 700, Img);
        relicDisplay.targetImage = UI("RelicDisplayImage", frame, 0, 80, 300, 300, Img);
        relicDisplay.targetText = Label("RelicDisplayText", frame, 0, -150, 700, 100, "RelicTitle00", typeof(LocalizationParamsManager), typeof(Outline));
        Button("RelicDisplayClose", frame, 0, -280, relicDisplay, "HideDisplay", 250, 100);
        // Hidden only after its image, text and close button have been attached as children.
        frame.SetActive(false);

        // The player's sprite loads from "Sprites/player", and all six gameplay scripts live on
        // this one object.
        var player = SpriteObject("player", null, 0, 0, typeof(AdvancedAnimator), typeof(SetPlayerCostume), typeof(PlayerMoveManager),
            typeof(TouchManager), typeof(AutoDrilManager), typeof(PlayLevelUpEffect));
        // The camera is a child of the player, so it moves with the player. Z = -10 keeps it in
        // front of the sprites at z = 0.
        var cam = Make("MainCamera", player, typeof(Camera), typeof(LandManager), typeof(BasecampObjects));
        cam.transform.localPosition = new Vector3(0, 0, -10);
        cam.GetComponent<Camera>().orthographicSize = 3;
        SpriteObject("rocketArrow", player, 0, 0, typeof(NavigationRelic));
        SpriteObject("chestArrow", player, 0, 0, typeof(ExpensiveTileNavigation));
        var move = player.GetComponent<PlayerMoveManager>();
        move.playerWalkSpeed = 0.05f;
        move.playerJetSpeed = 0.08f;
        // Two jet flames sit mirrored at x = -0.25 and 0.25, 0.45 below the player's origin.
        move.fireEffect = new[] { SpriteObject("fireEffectLeft", player, -0.25f, -0.45f), SpriteObject("fireEffectRight", player, 0.25f, -0.45f) };
        var touch = player.GetComponent<TouchManager>();
        // The HP bar sits 0.9 above the player at zero scale, and its fill is a child, so scaling
        // the bar also scales the fill.
        touch.landHpBar = Scale(SpriteObject("landHpBar", player, 0, 0.9f), 0, 0);
        SpriteObject("landHpFill", touch.landHpBar, 0, 0);
        touch.oilEffect = oilEffect;
        touch.destinationMarker = Prefab(SpriteObject("destinationMarker", null, 0, 0));
        touch.drilingParticle = Make("drilingParticle", player, typeof(ParticleSystem));
        var levelUp = player.GetComponent<PlayLevelUpEffect>();
        levelUp.levelUpEffect = SpriteObject("levelUpEffect", player, 0, 0);
        levelUp.levelUpEffect2 = SpriteObject("levelUpEffect2", player, 0, 0);
        // The chained assignment gives both level-up sprites white at alpha 0, so they start
        // invisible.
        levelUp.levelUpEffect.GetComponent<SpriteRenderer>().color = levelUp.levelUpEffect2.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        // Created now but only handed to the recall button once the HUD is built.
        var recallEffect = Make("recallEffect", player, typeof(ParticleSystem));

        var land = cam.GetComponent<LandManager>();
        // Each tile template gets LandScript and LandOilIndicator after its SpriteRenderer, and
        // the LandScript is returned for configuration.
        LandScript Tile(string name) => SpriteObject(name, null, 0, 0, typeof(LandScript), typeof(LandOilIndicator)).GetComponent<LandScript>();
        var plain = Tile("land");
        plain.maxHp = -1;
        var oil = Tile("oilLand");
        oil.earnCount = 3;
        var goodOil = Make<ParticleDestroyScript>("goodOilParticle", null, typeof(ParticleSystem));
        goodOil.duration = 2;
        oil.goodOilParticle = Prefab(goodOil.gameObject);
        // Three oil drops on the oil tile: x = -0.25, 0, 0.25 and y = 0.3, 0.4, 0.3, since i % 2
        // raises only the middle one.
        for (int i = 0; i < 3; i++) SpriteObject("oil", oil.gameObject, -0.25f + 0.25f * i, 0.3f + 0.1f * (i % 2));
        // Tile prefabs in order: plain first, oil second.
        land.lands = new[] { Prefab(plain.gameObject), Prefab(oil.gameObject) };
        var rocket = SpriteObject("rocket", null, 0, 0);
        // Both rocket flames start at zero scale, mirrored at x = ±0.2 and 0.5 below the rocket.
        Scale(SpriteObject("rocketFireLeft", rocket, -0.2f, -0.5f), 0, 0);
        Scale(SpriteObject("rocketFireRight", rocket, 0.2f, -0.5f), 0, 0);
        land.rocketPrefab = Prefab(rocket);
        land.chestPrefab = Prefab(SpriteObject("chest", null, 0, 0));
        land.carpetPrefab = Prefab(SpriteObject("carpet", null, 0, 0));
        land.baseCampFont = Resources.Load<Font>("font");
        land.mapSize = 20;
        var camp = cam.GetComponent<BasecampObjects>();
        // Each name becomes a prefab whose sprite is loaded from "Sprites/" plus that name, in the
        // order listed.
        camp.basecampObjects = new[] { "Relic", "Shop", "Ranking", "Launchpad", "Painting", "Tent" }.Select(n => Prefab(SpriteObject(n, null, 0, 0))).ToArray();
        camp.oilDecoration = Prefab(SpriteObject("oilDecoration", null, 0, 0));
        camp.portalEffect = Prefab(Make("portalEffect", null, typeof(ParticleSystem)));

        var hud = Root("Canvas");
        var mode = UI<ChangeModeUi>("buttonBase", hud, 720, -330, 260, 260, Img);
        mode.uiBase = mode.gameObject;
        // Pressing the round mode button calls ChangeDrilModeHold, and releasing it calls
        // ChangeWalkMode on the same component.
        Trigger(mode.gameObject, mode, (Down, "ChangeDrilModeHold"), (Up, "ChangeWalkMode"));
        Scale(UI("OilNameText", hud, 0, 300, 900, 90, Txt, typeof(Outline)), 0, 0);
        var moneyRow = UI("moneyRow", hud, 0, 470, 600, 90, typeof(HorizontalLayoutGroup), typeof(LayoutAlignAdjuster));
        // The money text is the only entry the layout adjuster is given.
        moneyRow.GetComponent<LayoutAlignAdjuster>().properties = new[] { UI("money", moneyRow, 0, 0, 400, 90, Txt, typeof(OilIndicator)) };
        var cristalRow = UI("cristalRow", hud, 0, 380, 400, 80, typeof(AlignHorizontalLayout));
        cristalRow.GetComponent<AlignHorizontalLayout>().objects = new[] { UI("cristal", cristalRow, 0, 0, 200, 80, Txt, typeof(CristalIndicator)) };
        // Builds an upgrade panel at x = -760 with price and level texts named from the prefix,
        // e.g. "drillPrice" and "drillLevel". Down and up are bound to UpgradeDrillButton and
        // StopUpgrade on whichever script type is passed.
        GameObject Upgrade(string name, string prefix, float y, Type script)
        {
            var go = UI(name, hud, -760, y, 340, 130, Img, script);
            UI(prefix + "Price", go, 0, 25, 300, 50, Txt);
            UI(prefix + "Level", go, 0, -30, 300, 50, Txt);
            Trigger(go, go.GetComponent(script), (Down, "UpgradeDrillButton"), (Up, "StopUpgrade"));
            return go;
        }
        var drill = Upgrade("UpgradeDrill", "drill", 430, typeof(UpgradeDrill));
        // The rank text is nested inside a 90 by 90 badge placed at (150, 50) on the drill panel.
        drill.GetComponent<UpgradeDrill>().rankText = UI("rankText", UI("rankBadge", drill, 150, 50, 90, 90, Img), 0, 0, 90, 90, Txt);
        Upgrade("UpgradeEfficient", "efficient", 280, typeof(UpgradeEfficient));
        // Directions are unit steps: padUp (0, 1) lands at (-700, -210), padLeft (-1, 0) at (-820,
        // -330), so the four pads surround (-700, -330) at 120 spacing.
        foreach (var (name, x, y) in new[] { ("padUp", 0, 1), ("padDown", 0, -1), ("padLeft", -1, 0), ("padRight", 1, 0) })
        {
            var pad = UI<PlayerMovingPad>(name, hud, -700 + 120 * x, -330 + 120 * y, 110, 110, Img);
            pad.moveX = x;
            pad.moveY = y;
            Trigger(pad.gameObject, pad, (Down, "GoVector"), (Up, "StopVector"));
        }
        // The recall button starts at zero scale and receives the particle object created with the
        // player.
        var recall = Scale(UI("RecallButton", hud, 850, 450, 140, 140, Img, typeof(RecallButton)), 0, 0).GetComponent<RecallButton>();
        recall.recallEffect = recallEffect;
        Tap(recall.gameObject, recall, "Recall");
        // ShopCanvas is assigned at the end of the method, after the shop canvas exists.
        var shopButton = Scale(UI("ShopButton", hud, 850, 300, 140, 140, Img, typeof(OpenCloseShopFrame)), 0, 0).GetComponent<OpenCloseShopFrame>();
        Tap(shopButton.gameObject, shopButton, "OpenFrame");
        var settingButton = UI<SettingButton>("SettingButton", hud, 850, 450, 140, 140, Img);
        Tap(settingButton.gameObject, settingButton, "OpenFrame");
        Button("AutoDrilButton", hud, 450, -420, player.GetComponent<AutoDrilManager>(), "StartDrilling");
        Button("AutoDrilUpgrade", hud, 300, -420, player.GetComponent<AutoDrilManager>(), "UpgradeMinusDuration");
        // Both localized notices are black with alpha 0, so they start invisible.
        SetColor(Label("SavedText", hud, 780, -500, 300, 60, "Saved"), new Color(0, 0, 0, 0));
        SetColor(levelUp.levelUpText = Label("levelUpText", hud, -760, 340, 300, 60, "LevelUp"), new Color(0, 0, 0, 0));
        var stageName = UI<StageNameAnimation>("StageName", hud, 0, 200, 1000, 200);
        // Two 700-wide lines sit 60 above and 60 below the stage name. The name and base camp
        // labels share the centre position.
        stageName.decoLine = UI("decoLine", stageName.gameObject, 0, 60, 700, 6, Img);
        stageName.decoLine2 = UI("decoLine2", stageName.gameObject, 0, -60, 700, 6, Img);
        stageName.nameText = Label("stageNameText", stageName.gameObject, 0, 0, 900, 100, "StageName", typeof(LocalizationParamsManager));
        stageName.basecampText = Label("basecampText", stageName.gameObject, 0, 0, 900, 100, "BaseCamp");

        // Full-screen flash sprite that starts white and transparent.
        SpriteObject("flashWhite", null, 0, 0, typeof(flashWhitePanelScript)).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        Root("CloudCanvas");
        var cloud = UI("cloud", null, 0, 0, 300, 150, Img, typeof(CloudScript));
        // Raycasts are turned off on the cloud's Image, so clouds do not take pointer events from
        // the UI beneath.
        NoRaycast(cloud);
        // Cloud sprites are loaded by number: cloud0, cloud1, cloud2.
        cloud.GetComponent<CloudScript>().cloudSprites = new[] { LoadSprite("Sprites/cloud0"), LoadSprite("Sprites/cloud1"), LoadSprite("Sprites/cloud2") };
        Make<CloudManager>("CloudManager", null).cloudPrefab = Prefab(cloud);

        var shop = Root("ShopCanvas", typeof(ShopManager));
        var category = UI("Category", shop, 0, 450, 900, 120);
        // Three tabs at x = -300, 0, 300 with categoryId 0, 1, 2. Image.sprite and originSprite
        // start as the same unselected sprite.
        var categories = new[] { "CategoryCostume", "CategoryCristal", "CategoryExchange" }.Select((n, i) =>
        {
            var c = UI<CategoryButtonScript>(n, category, -300 + 300 * i, 0, 280, 110, Img);
            c.categoryId = i;
            c.GetComponent<Image>().sprite = c.originSprite = LoadSprite("ui/categoryButton");
            c.selectedSprite = LoadSprite("ui/categoryButtonSelected");
            Tap(c.gameObject, c, "GetButtonTouched");
            return c;
        }).ToArray();
        // Six costume rows go down from y = -100 in steps of 200, ending at -1100. Row i shows
        // frame3 of costume i and a price text of 30 × i, so 0 up to 150.
        var costumeList = UI("CostumeList", shop, -716, 330, 1432, 1200, typeof(AlignShopListEditor));
        for (int i = 0; i < 6; i++)
        {
            var b = UI<CostumeButton>("Costume" + i, costumeList, 716, -100 - 200 * i, 1300, 180, Img);
            b.buttonId = i;
            b.blueButton = LoadSprite("ui/blueButton");
            b.orangeButton = LoadSprite("ui/orangeButton");
            UI("costumeIcon", b.gameObject, -150, 0, 150, 150, Img).GetComponent<Image>().sprite = LoadSprite("Sprites/costume/" + i + "/basic/frame3");
            UI("costumePrice", b.gameObject, 150, 0, 300, 100, Txt, typeof(Localize)).GetComponent<Text>().text = (30 * i).ToString();
            Tap(b.gameObject, b, "Touched");
        }
        var cristalList = UI("CristalList", shop, 0, 0, 1600, 700);
        // One listener object, a child of the crystal list, is shared by every IAP button below.
        var listener = Make<CustomIAPListener>("IAPListener", cristalList);
        // Pairs each product id with its index, giving x = -600, -300, 0, 300, 600.
        foreach (var (id, i) in new[] { "10cristal", "55cristal", "120cristal", "400cristal", "660cristal" }.Select((id, i) => (id, i)))
        {
            // Button is added after Image and before IAPButton. The purchase-complete event is
            // forwarded to IAPListen on the shared listener.
            var iap = UI<IAPButton>(id, cristalList, -600 + 300 * i, 0, 260, 300, Img, typeof(Button));
            iap.productId = id;
            iap.onPurchaseComplete.AddPersistentListener(listener, "IAPListen");
        }
        var exchangeList = UI("ExchangeList", shop, 0, 0, 1600, 700);
        // Parallel arrays indexed together: row 1 has cost 50 and multiplier 120. Rows sit at y =
        // 250, 0, -250.
        int[] costs = { 10, 50, 100 }, multipliers = { 20, 120, 260 };
        for (int i = 0; i < 3; i++)
        {
            var e = UI<ExchangeButtonScript>("Exchange" + i, exchangeList, 0, 250 - 250 * i, 1000, 200, Img);
            e.cost = costs[i];
            // The button stores the multiplier as ulong, while its label's ExchangeParamManager
            // gets the same value as an int.
            e.multiplier = (ulong)multipliers[i];
            Label("exchangeText", e.gameObject, 0, 0, 900, 150, "Exchange" + i, typeof(LocalizationParamsManager), typeof(ExchangeParamManager))
                .GetComponent<ExchangeParamManager>().multiplier = multipliers[i];
            Tap(e.gameObject, e, "Purchase");
        }
        // Runs after all three lists exist, and each tab gets the same array in the order costume,
        // crystal, exchange.
        foreach (var c in categories) c.CategoryLists = new[] { costumeList, cristalList, exchangeList };
        // Closes through the HUD shop button's CloseFrame, which uses the ShopCanvas set at the
        // end.
        Button("ShopClose", shop, 850, 450, shopButton, "CloseFrame", 120, 120);
        shop.SetActive(false);

        var paint = Root("PaintingCanvas");
        var display = UI<PaintingDisplay>("UpDisplay", paint, 0, 150, 1600, 500);
        // Builds one painting slot at y = 59 with a lock icon. Slots with a scale below 1 are also
        // tinted to 60% grey.
        GameObject Slot(string name, float x, float s)
        {
            var g = Scale(UI(name, display.gameObject, x, 59, 400, 400, Img), s, s);
            if (s < 1) SetColor(g, new Color(0.6f, 0.6f, 0.6f));
            UI("lock", g, 0, 0, 150, 150, Img);
            return g;
        }
        // Five slots at x = -1000, -500, 0, 500, 1000. Only the centre slot keeps full scale and
        // colour.
        display.left = Slot("displayLeft", -500, 0.8f);
        display.center = Slot("displayCenter", 0, 1);
        display.right = Slot("displayRight", 500, 0.8f);
        display.outLeft = Slot("displayOutLeft", -1000, 0.8f);
        display.outRight = Slot("displayOutRight", 1000, 0.8f);
        display.displayText = Label("displayText", display.gameObject, 0, -220, 800, 80, "0CosHead");
        // Each side arrow binds three handlers by composed name, e.g. GetLeftTouch, GetLeftRelease
        // and GetLeftExit, all on the PaintingDisplay.
        foreach (var side in new[] { "Left", "Right" })
            Trigger(UI("Paint" + side, paint, side == "Left" ? -820 : 820, 150, 150, 300, Img), display,
                (Down, "Get" + side + "Touch"), (Up, "Get" + side + "Release"), (Exit, "Get" + side + "Exit"));
        // Parallel arrays: "green" pairs with code "n" and "gray" with "g", so the codes are not
        // always first letters.
        string[] colors = { "basic", "gray", "green", "red", "yellow" }, codes = { "b", "g", "n", "r", "y" };
        for (int i = 0; i < 5; i++)
        {
            // The object name capitalizes the first letter, so "gray" becomes "ColorGray". Buttons
            // run from x = -400 to 400 in steps of 200.
            var c = UI<ColorButtons>("Color" + char.ToUpper(colors[i][0]) + colors[i].Substring(1), paint, -400 + 200 * i, -300, 150, 150, Img);
            c.targetObject = display.gameObject;
            c.myColor = colors[i];
            c.colorCode = codes[i];
            UI("lock", c.gameObject, 0, 0, 80, 80, Img);
            Tap(c.gameObject, c, "SetColor");
        }
        CloseButton("PaintingClose", paint, 850, 450);
        paint.SetActive(false);

        var relic = Root("RelicCanvas");
        var relicList = UI<RelicListUi>("RelicListUi", relic, 400, 350, 1100, 0);
        // The relic item template has no parent. Its image and rank children do not take raycasts,
        // so touches reach the item, and ButtonInScroll forwards them to GetTouched.
        var item = UI("relicItem", null, 0, 0, 190, 190, Img, typeof(RelicItem), typeof(ButtonInScroll));
        NoRaycast(UI("relicImage", item, 0, 10, 150, 150, Img));
        NoRaycast(UI("relicRank", item, 0, -70, 150, 50, Txt, typeof(Outline)));
        item.GetComponent<ButtonInScroll>().touchFunction.AddPersistentListener(item.GetComponent<RelicItem>(), "GetTouched");
        relicList.relicItemPrefab = Prefab(item);
        var circle = UI<RelicCircle>("Circle", relic, -561, 76, 300, 300, Img);
        var enchant = UI("EnchantGroup", circle.gameObject, 0, 0, 600, 600);
        circle.enchantRelicImages = Enumerable.Range(0, 5).Select(i =>
        {
            // Five slots on a radius-200 circle starting at the top: i = 0 gives angle π/2 and (0,
            // 200), and i = 1 gives 162°, about (-190.2, 61.8).
            double a = Math.PI / 2 + 2 * Math.PI * i / 5;
            var slot = UI("EnchantSlot" + i, enchant, (float)(200 * Math.Cos(a)), (float)(200 * Math.Sin(a)), 160, 160, Img);
            var img = UI<RelicEnchantItemScript>("EnchantRelic" + i, slot, 0, 0, 140, 140, Img);
            img.id = i;
            return Tap(img.gameObject, img, "GetTouched");
        }).ToArray();
        var inventory = UI("InventoryGroup", circle.gameObject, 0, 0, 300, 300);
        UI("InventoryRelic", inventory, 0, 0, 200, 200, Img);
        UI("InventoryFrame", inventory, 0, 0, 300, 300, Img);
        circle.inventoryText = Label("InventoryText", inventory, 0, -250, 600, 200, "ChooseRelic", typeof(LocalizationParamsManager));
        // The enchant ring starts hidden, which leaves the inventory group showing.
        enchant.SetActive(false);
        var switcher = UI<SwitchingButtonScript>("SwitchButton", relic, -870, -450, 140, 100, Img);
        switcher.Circle = circle.gameObject;
        Label("switchText", switcher.gameObject, 0, 0, 140, 100, "Inventory");
        Tap(switcher.gameObject, switcher, "GetButtonTouched");
        var synthesis = UI<SynthesisButtonScript>("SynthesisButton", relic, -720, -450, 140, 100, Img);
        Tap(synthesis.gameObject, synthesis, "GetTouched");
        // Both gacha buttons share the rank chances. The eight percentages sum to 1.0. The paid
        // button costs 30, and the ad button costs 0 and calls ShowAd.
        foreach (var (name, price, method, x) in new[] { ("GachaButton", 30, "PurchaseGacha", -570), ("GachaAdButton", 0, "ShowAd", -420) })
        {
            var g = UI<GachaButtons>(name, relic, x, -450, 140, 100, Img);
            g.price = price;
            g.lowestLevel = 0;
            g.percentages = new[] { 0.4f, 0.3f, 0.15f, 0.08f, 0.04f, 0.02f, 0.008f, 0.002f };
            Tap(g.gameObject, g, method);
        }
        // The relic action buttons sit in one row at y = -450 and 150 apart, from -870 to -270.
        var rebirth = UI<RebirthManager>("RebirthButton", relic, -270, -450, 140, 100, Img);
        Tap(rebirth.gameObject, rebirth, "Rebirth");
        CloseButton("RelicClose", relic, -870, 450);
        relic.SetActive(false);

        var stages = Root("StageSelectCanvas");
        var stageButton = UI("stageButton", null, 0, 0, 400, 560, Img, typeof(StageSelectButtonScript), typeof(ButtonInScroll));
        var stageScript = stageButton.GetComponent<StageSelectButtonScript>();
        stageScript.nameText = UI("stageName", stageButton, 0, 200, 380, 80, Txt);
        stageScript.oilImage = UI("stageOil", stageButton, 0, 40, 200, 200, Img);
        stageScript.infText = UI("stageInfo", stageButton, 0, -120, 380, 70, Txt);
        stageScript.oilCost = UI("stageCost", stageButton, 0, -200, 380, 80, Img);
        UI("stageCostText", stageScript.oilCost, 0, 0, 380, 80, Txt);
        // Walks children and grandchildren, so stageCostText inside stageCost also stops taking
        // raycasts and touches fall through to the button.
        foreach (Transform t in stageButton.transform) { NoRaycast(t.gameObject); foreach (Transform c in t) NoRaycast(c.gameObject); }
        stageButton.GetComponent<ButtonInScroll>().touchFunction.AddPersistentListener(stageScript, "SetStage");
        // The content area starts with height 0 and receives the stage button as its prefab.
        UI<StageSelectUiManager>("StageSelectContent", stages, -850, 300, 1700, 0).buttonPrefab = Prefab(stageButton);
        CloseButton("StageSelectClose", stages, 850, 450);
        stages.SetActive(false);

        var ranking = Root("RankingCanvas");
        // The ranking row template below has no parent and only becomes a prefab. The manager also
        // gets the login button and loading label.
        var rankingManager = UI<RankingManager>("RankingContent", ranking, -654, 350, 1308, 310);
        var row = UI("rankingRow", null, 0, 0, 1300, 130, Img);
        UI("rankId", row, -350, 0, 500, 100, Txt);
        UI("rankScore", row, 150, 0, 300, 100, Txt);
        UI("rankPlace", row, 500, 0, 200, 100, Txt);
        rankingManager.rankingPanelPrefab = Prefab(row);
        rankingManager.myRankText = UI("myRankText", ranking, 200, -430, 400, 100, Txt);
        rankingManager.rankingPanel = Label("rankingPanel", ranking, -200, -430, 400, 100, "MyRank");
        var login = UI<RankingLoginButton>("RankingLoginButton", ranking, 0, 0, 400, 120, Img);
        login.rankingFrame = ranking;
        Tap(login.gameObject, login, "Touched");
        rankingManager.loginButton = login.gameObject;
        rankingManager.loadingText = Label("loadingText", ranking, 0, 0, 600, 100, "Loading");
        CloseButton("RankingClose", ranking, 850, 450);
        ranking.SetActive(false);

        var setting = Root("SettingCanvas", typeof(SettingUiManager));
        var settingUi = setting.GetComponent<SettingUiManager>();
        settingUi.buttonFrame = UI("ButtonFrame", setting, 0, 0, 800, 600, Img);
        Button("RegisterFrameButton", settingUi.buttonFrame, 0, 100, settingUi, "RegisterFrameButtonPressed", 500, 120);
        Button("LoginFrameButton", settingUi.buttonFrame, 0, -100, settingUi, "LoginFrameButtonPressed", 500, 120);
        settingUi.registerFrame = UI("RegisterFrame", setting, 0, 0, 800, 600, Img);
        // Each input field is an Image with an InputField added after it. The register and login
        // frames share BackButtonPressed.
        settingUi.registerId = UI("RegisterId", settingUi.registerFrame, 0, 150, 600, 100, Img, typeof(InputField));
        settingUi.registerPw = UI("RegisterPw", settingUi.registerFrame, 0, 20, 600, 100, Img, typeof(InputField));
        Button("RegisterButton", settingUi.registerFrame, 150, -150, settingUi, "RegisterButtonPressed", 250, 100);
        Button("RegisterBack", settingUi.registerFrame, -150, -150, settingUi, "BackButtonPressed", 250, 100);
        settingUi.loginFrame = UI("LoginFrame", setting, 0, 0, 800, 600, Img);
        settingUi.loginId = UI("LoginId", settingUi.loginFrame, 0, 150, 600, 100, Img, typeof(InputField));
        settingUi.loginPw = UI("LoginPw", settingUi.loginFrame, 0, 20, 600, 100, Img, typeof(InputField));
        Button("LoginButton", settingUi.loginFrame, 150, -150, settingUi, "LoginButtonPressed", 250, 100);
        Button("LoginBack", settingUi.loginFrame, -150, -150, settingUi, "BackButtonPressed", 250, 100);
        settingUi.userFrame = UI("UserFrame", setting, 0, 0, 800, 600, Img);
        settingUi.userIdText = UI("userIdText", settingUi.userFrame, 0, 150, 600, 80, Txt);
        // Uses OnlineManager.instance when one exists and is not destroyed, and otherwise the
        // manager created at the start of this method.
        var onlineTarget = OnlineManager.instance ? OnlineManager.instance : online;
        Button("CloudSaveButton", settingUi.userFrame, -150, -100, onlineTarget, "SaveCloud", 250, 100);
        Button("CloudLoadButton", settingUi.userFrame, 150, -100, onlineTarget, "LoadFromCloud", 250, 100);
        Button("SettingClose", setting, 850, 450, settingButton, "CloseFrame", 120, 120);
        // The three sub-frames start hidden while the button frame stays active, so an opened
        // setting canvas first shows the register and login choices.
        foreach (var f in new[] { settingUi.registerFrame, settingUi.loginFrame, settingUi.userFrame }) f.SetActive(false);
        setting.SetActive(false);

        // Final cross-wiring, done after every canvas is built and deactivated.
        shopButton.ShopCanvas = shop;
        settingButton.ShopCanvas = setting;
        login.settingFrame = setting;
        // The base camp component on the camera keeps references to the five menu canvases.
        camp.shopCanvas = shop;
        camp.paintingCanvas = paint;
        camp.relicCanvas = relic;
        camp.stageSelectCanvas = stages;
        camp.rankingCanvas = ranking;
    }

    /// <summary>
    /// Needs only the save objects, the transition canvas, a camera and one canvas. The camera
    /// carries BossManagerScript and is not parented to any player.
    /// </summary>
    static void BuildBossScene()
    {
        SaveObjects();
        Transition();
        var cam = Make("MainCamera", null, typeof(Camera), typeof(BossManagerScript));
        cam.transform.localPosition = new Vector3(0, 0, -10);
        cam.GetComponent<Camera>().orthographicSize = 3;
        var boss = cam.GetComponent<BossManagerScript>();
        var canvas = Root("Canvas");
        // Every duelist is a 300 by 300 Image with AdvancedAnimator at y = 16. The GetComponent on
        // the next line needs PlayerAnimationScriptInBossScene among comps, and both calls pass
        // it.
        GameObject Duelist(string name, float x, params Type[] comps)
        {
            var d = UI(name, canvas, x, 16, 300, 300, new[] { Img, typeof(AdvancedAnimator) }.Concat(comps).ToArray());
            var anim = d.GetComponent<PlayerAnimationScriptInBossScene>();
            anim.drillingParticle = Make("drillingParticle", d, typeof(ParticleSystem));
            // The fire particle starts at zero scale, while the drilling particle keeps normal
            // scale.
            anim.fireParticle = Scale(Make("fireParticle", d, typeof(ParticleSystem)), 0, 0);
            return d;
        }
        boss.player = Duelist("player", -510, typeof(SetPlayerCostume), typeof(PlayerAnimationScriptInBossScene), typeof(PlayerScript));
        // Only the player side sets isPlayer, and the boss keeps the default value.
        boss.player.GetComponent<PlayerAnimationScriptInBossScene>().isPlayer = true;
        boss.boss = Duelist("boss", 510, typeof(BossCostume), typeof(PlayerAnimationScriptInBossScene), typeof(BossScript));
        var clear = new Color(0, 0, 0, 0);
        boss.readyText = Scale(Label("readyText", canvas, 0, 250, 800, 150, "Ready"), 0, 0);
        // The ready text starts at zero scale but in opaque black, while the other texts below
        // start fully transparent.
        SetColor(boss.readyText, new Color(0, 0, 0, 1));
        boss.countingText = Scale(UI("countingText", canvas, 0, 0, 300, 300, Txt), 0, 0);
        boss.timeText = UI("timeText", canvas, 0, 430, 400, 100, Txt);
        // Preset time text, hidden by alpha 0 until it is recoloured.
        boss.timeText.GetComponent<Text>().text = "00 : 15";
        SetColor(boss.timeText, clear);
        // The time bar starts with zero width scale and full height.
        boss.timeGraph = Scale(UI("timeGraph", canvas, 0, 360, 1200, 30, Img), 0, 1);
        SetColor(boss.playerName = Label("playerName", canvas, -510, 320, 400, 80, "PlayerName"), clear);
        SetColor(boss.bossName = Label("bossName", canvas, 510, 320, 400, 80, "BossName"), clear);
        SetColor(boss.playerText = UI("playerText", canvas, -510, 196, 400, 80, Txt), clear);
        SetColor(boss.bossText = UI("bossText", canvas, 510, 196, 400, 80, Txt), clear);
        // Each 960-wide bar starts at half width scale, placed mirrored at x = -480 and 480.
        boss.playerGraph = Scale(UI("playerGraph", canvas, -480, -450, 960, 60, Img), 0.5f, 1);
        boss.bossGraph = Scale(UI("bossGraph", canvas, 480, -450, 960, 60, Img), 0.5f, 1);
        boss.winParticle = Make("winParticle", canvas, typeof(ParticleSystem));
        boss.defeatParticle = Make("defeatParticle", canvas, typeof(ParticleSystem));
    }
}
