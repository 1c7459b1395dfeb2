/*
 * Builds the main scene's object tree in code: a canvas, one object for each manager, the main and
 * game screens, and the popups, with fields and button listeners set by hand. Build creates the
 * managers first and records each in a dictionary keyed by type. Fill and Make then hand out that
 * one instance to any unset field of the same type instead of creating a duplicate. After the
 * explicit wiring, one Fill pass over every component under the canvas gives the remaining null
 * references new child objects or blank assets. The popups and the game screen are then hidden.
 * The helpers share the static canvas and managers, so Build must set both before any of them
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the main scene in code, as the editor scene would hold it: the managers, the stage list,
/// the game screen and the popups, with their references and button calls. Sprites and clips are
/// blank placeholders. Unset references get a new child object (or the scene's one manager of that
/// type); explicit lines give the shapes the code needs.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// One component per manager type, added by Manager&lt;T&gt;. Make returns the entry whose key
    /// is exactly a field's type, so such fields share the scene's instance. A field declared as a
    /// base type of a manager gets no match. Rebuilt at each Build.
    /// </summary>
    static Dictionary<Type, Component> managers;
    /// <summary>
    /// Root of everything Build makes; Node falls back to it when given a null parent.
    /// </summary>
    static Transform canvas;

    public static void Build()
    {
        managers = new Dictionary<Type, Component>();
        canvas = Node("Canvas", null);
        // Its centre is placed at (360, 640), half of its 720 by 1280 size.
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 1280);
        canvas.localPosition = new Vector3(360, 640, 0);

        // Data_Manager first: every other Awake reads it.
        var data = Manager<Data_Manager>();
        var loader = Manager<UILoader>();
        var sprites = Manager<Sprite_Manager>();
        var pooler = Manager<ObjectPooler>();
        var particles = Manager<Particle_Manager>();
        var missions = Manager<Mission_Manager>();
        var buttons = Manager<Button_Manager>();
        var touch = Manager<Touch_Manager>();
        var game = Manager<Game_Manager>();
        var sound = Manager<Sound_Manager>();
        var blocks = Manager<BlockCreate_Manager>();
        var bg = Manager<BGPanel_Manager>();
        var timer = Manager<SoundTimer>();
        var hardMode = Manager<UIHardMode>();
        var main = Manager<MainSceneScript>();

        // Main screen
        main.stageContents = Node("stageContents", canvas).gameObject;
        // The stage list, its scroller (720 by 1000) and its row prefab are set here. The rest of
        // its fields are left to the Fill pass at the end of Build.
        var list = main.stageContents.AddComponent<Lorvoro.UIStageList>();
        list.scroller = Scroller("scroller", main.stageContents.transform, 1000);
        list.prefab = StageRow();
        main.background = Node("background", canvas).gameObject;
        main.canvasUI = canvas.GetComponent<RectTransform>();
        main.textCoin = Add<TextMeshProUGUI>("textCoin", canvas);
        // Made as a prefab, so it is unparented and outside the canvas, and the final Fill pass
        // never reaches it.
        main.googleAnalytics = Prefab("GoogleAnalytics");
        main.googleAnalytics.AddComponent<GoogleAnalyticsV4>();

        // Game screen
        main.gameScene = Node("gameScene", canvas).gameObject;
        main.gameSceneUI = Node("gameSceneUI", canvas).gameObject;
        blocks.root = Node("blocks", main.gameScene.transform);
        blocks.effectRoot = Node("effects", main.gameScene.transform);
        // The host's swipe converts this position to a screen point and drags from there, so the
        // board centre must sit inside the canvas.
        bg.m_BoardCenter = Node("boardCenter", main.gameScene.transform).GetComponent<RectTransform>();
        bg.m_BoardCenter.position = new Vector3(360, 600, 0);
        bg.m_BoardCenter.sizeDelta = new Vector2(640, 640);
        bg.m_BGPrefab = Prefab("bgPanel").AddComponent<BGPanel>();
        // Prefabs are unparented, so the Fill pass over the canvas would miss them; each is filled
        // explicitly after it is made.
        Fill(bg.m_BGPrefab);
        var panel = Prefab("panel").AddComponent<Panel_Script>();
        Fill(panel);
        panel.rootAnimator = panel.gameObject.AddComponent<Animator>();
        panel.blockSprites = Sprites("block", 8);
        panel.attr1Sprites = Sprites("attr1", 5);
        panel.attr2Sprites = Sprites("attr2", 2);
        panel.attr3Sprites = Sprites("attr3", 5);
        // One blank prefab per OBJECTPOOL value below MAX, named after the value. A value with no
        // named member gets its number as its name.
        pooler.prefabs = new GameObject[(int)OBJECTPOOL.MAX];
        for (int i = 0; i < pooler.prefabs.Length; i++)
            pooler.prefabs[i] = Prefab(((OBJECTPOOL)i).ToString());
        // The CHARACTER and CLEAR_MISSION slots share the panel prefab, so pooled objects of both
        // kinds carry a Panel_Script.
        pooler.prefabs[(int)OBJECTPOOL.CHARACTER] = pooler.prefabs[(int)OBJECTPOOL.CLEAR_MISSION] = panel.gameObject;
        // Sixteen effect slots, indexes 0 to 15 cast to PARTICLEEFFECT for their names.
        particles.m_Effects = new GameObject[16];
        for (int i = 0; i < particles.m_Effects.Length; i++)
            particles.m_Effects[i] = Prefab(((PARTICLEEFFECT)i).ToString());

        data.m_TopInfo_Classic = Add<TopInfo>("topInfoClassic", main.gameSceneUI.transform);
        data.m_TopInfo_Stage = Add<TopInfo>("topInfoStage", main.gameSceneUI.transform);
        foreach (var top in new[] { data.m_TopInfo_Classic, data.m_TopInfo_Stage })
        {
            // Five labels, matching the five item buttons made below.
            top.m_ItemCountLabels = Array<TextMeshProUGUI>("itemCount", 5, top.transform).ToArray();
            // The clips' end events call ScoreJumpAnim; the jump object shows only while it plays.
            top.m_ScoreLabel = Add<TextMeshProUGUI>("m_ScoreLabel", top.transform);
            top.m_ScoreAddZoomAnim = EndEvent(top.m_ScoreLabel.gameObject.AddComponent<Animator>(), "zoom", "ZoomAnimEnd");
            top.m_ScoreAddJumpingAnim = EndEvent(Add<Animator>("scoreJump", top.transform), "jump", "AnimEnd");
        }
        // The chained assignment sets both the stage top info's field and the local used below.
        var stageMission = data.m_TopInfo_Stage.stageMissionInfo = Add<StageMissionInfo>("stageMissionInfo", data.m_TopInfo_Stage.transform);
        var box = Prefab("missionBox").AddComponent<StageMissionBox>();
        Fill(box);
        stageMission.m_BoxPrefab = box;
        stageMission.m_MissionIcons = Sprites("mission", 10);
        var gameUI = main.gameSceneUI.transform;
        data.m_WarningMove5 = Add<Animator>("warningMove5", gameUI);
        data.m_GameSceneAlbumTitle = Add<TextMeshProUGUI>("albumTitle", gameUI);
        data.m_CoinPrefab = Prefab("coin");
        // Clips takes its length in seconds and creates it at 1000 samples a second. So 0.5 gives
        // 500 samples, one channel, and half a second of play.
        data.m_SFXClips = Clips("sfx", 5, 0.5f);
        data.normalMode = Sprites("normalMode", 4);
        data.hardMode = Sprites("hardMode", 4);
        // Eleven background objects under the game screen, kept as GameObjects rather than
        // Transforms.
        buttons.m_BGs = Array<Transform>("bg", 11, main.gameScene.transform).ConvertAll(t => t.gameObject).ToArray();
        for (int i = 0; i < 5; i++)
        {
            // A copy per pass. The loop variable is shared by the lambdas, so without the copy
            // every item button would call Button_Item(5).
            int item = i;
            Button("item" + i, gameUI, () => buttons.Button_Item(item));
        }
        buttons.m_ClassicGoldBoxBtn = Button("goldBoxButton", gameUI, null);
        // Opening pause turns the low-pass filter on. Resume and the popup's close event turn it
        // off again in BuildPopups.
        Button("pauseButton", gameUI, () => buttons.PopupOpen(buttons.m_PausePopup)).onClick.AddListener(() => sound.SetLowPass(true));
        buttons.m_Tutorial = Node("tutorial", gameUI).gameObject;
        buttons.m_Tutorial.AddComponent<UITutorial>().touchManager = touch;

        // Sound: the 12 beat layers are the manager's first children, held in its list as the
        // scene serializes it (a direct stage start after a reload plays them without Init).
        for (int i = 0; i < 12; i++)
            sound.m_AudioList.Add(Add<AudioSource>("beat" + (2 << i), sound.transform));
        // The beat layers above are named by 2 << i, from beat2 for i = 0 to beat4096 for i = 11.
        // Original and each set get twelve zero-length clips, one per layer.
        sound.Original = Clips("Original", 12, 0);
        // Public fields SetA to SetJ are found by name, so a renamed field must be renamed here
        // too.
        foreach (var set in new[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" })
            typeof(Sound_Manager).GetField("Set" + set).SetValue(sound, Clips("Set" + set, 12, 0));
        sound.m_MainBGM = Add<AudioSource>("m_MainBGM", sound.transform);
        sound.m_MainBGM.clip = Resources.Load<AudioClip>("MainBGM");
        sound.m_HardBGM = Add<AudioSource>("m_HardBGM", sound.transform);
        sound.m_HardBGM.clip = Resources.Load<AudioClip>("HardBGM");
        // Snapshots are blank objects that carry only a name; the host's show prints the current
        // one's name.
        foreach (var name in new[] { "normal", "pause", "stop" })
            typeof(Sound_Manager).GetField(name).SetValue(sound, new AudioMixerSnapshot { name = name });

        sprites.gameObject.name = "Sprite_Manager";
        // Each public Sprite[] field gets fourteen sprites, loaded as the field name followed by 0
        // to 13.
        foreach (var f in typeof(Sprite_Manager).GetFields())
        {
            if (f.FieldType == typeof(Sprite[]))
                f.SetValue(sprites, Sprites(f.Name, 14));
        }

        // Runs before the Fill pass. Fill only sets fields that are still null, so the references
        // wired in BuildPopups are kept, and what they leave unset is filled.
        BuildPopups(data, buttons, touch, sound, hardMode, missions);

        // Includes inactive objects. Fill itself returns at once for engine and library
        // components.
        foreach (var c in canvas.GetComponentsInChildren<Component>(true))
            Fill(c);
        // Only the stage top info has missions.
        UnityEngine.Object.Destroy(data.m_TopInfo_Classic.stageMissionInfo.gameObject);
        // The classic top info's mission object came from the Fill pass. Once destroyed, the field
        // is cleared so it does not hold the destroyed object.
        data.m_TopInfo_Classic.stageMissionInfo = null;
        data.m_TopInfo_Classic.m_ScoreAddJumpingAnim.gameObject.SetActive(false);
        data.m_TopInfo_Stage.m_ScoreAddJumpingAnim.gameObject.SetActive(false);
        missions.m_MissionMark.SetActive(false);
        // Every popup made through Popup carries a PopupHelper and is hidden here. Those made with
        // plain Add are hidden one by one below.
        foreach (var popup in canvas.GetComponentsInChildren<PopupHelper>(true))
            popup.gameObject.SetActive(false);
        data.m_ClassicModeClearPopup.gameObject.SetActive(false);
        data.m_CollectionGetPopup.gameObject.SetActive(false);
        data.dailyMissionCompletePopup.gameObject.SetActive(false);
        data.m_TopInfo_Classic.gameObject.SetActive(false);
        data.m_TopInfo_Stage.gameObject.SetActive(false);
        main.gameScene.SetActive(false);
        main.gameSceneUI.SetActive(false);
        // The cover was made by the Fill pass as a child of the loader. SetParent appends it as
        // the canvas's last child, after every popup.
        loader.cover.transform.SetParent(canvas);
    }

    static void BuildPopups(Data_Manager data, Button_Manager buttons, Touch_Manager touch, Sound_Manager sound, UIHardMode hardMode, Mission_Manager missions)
    {
        // Set up as a Yes and No popup. Yes calls Application.Quit, whose quitting event sets the
        // host's quit flag.
        var exit = Basic("exit_popup", false);
        touch.m_ExitPopup = exit.gameObject;
        exit.btnYes.onClick.AddListener(Application.Quit);
        hardMode.hardModeOpenPopup = Basic("hardmode_popup", true).gameObject;

        // Here the popup component is itself a PopupClose, so Popup reuses it as the closer.
        var pause = Popup<PopupClose>("pause_popup");
        buttons.m_PausePopup = pause.gameObject;
        // Both the resume button and the close event turn the low-pass filter off. That keeps the
        // sound right whether pause closes by button or by the back key.
        Button("resume", pause.transform, pause.Close).onClick.AddListener(() => sound.SetLowPass(false));
        pause.GetComponent<PopupHelper>().closeEvent.AddListener(() => sound.SetLowPass(false));
        Button("mainMenu", pause.transform, () => buttons.Button_MainMenu());

        var chance = Popup<ChancePopup>("chance_popup");
        data.m_ChancePopup = chance.gameObject;
        // Giving up takes the same path as the pause popup's main menu button.
        chance.btnGiveUp = Button("giveUp", chance.transform, () => buttons.Button_MainMenu());

        var rate = Popup<RatePopup>("rate_popup");
        Button("rate", rate.transform, rate.Rate);
        Button("later", rate.transform, rate.Later);

        // The result popup holds the rate popup so it can open it. Three star animators and images
        // are made, and nine reward icons and stars.
        var result = Popup<ResultStagePopup>("result_popup");
        data.m_ResultPopup = result.gameObject;
        result.gameObject.AddComponent<Animator>();
        result.m_Rate_Window = rate;
        result.moveStarAnim = Array<Animator>("moveStarAnim", 3, result.transform).ToArray();
        result.moveStar = Array<Image>("moveStar", 3, result.transform).ToArray();
        result.rewardIcons = Array<Transform>("rewardIcon", 9, result.transform).ConvertAll(t => t.gameObject).ToArray();
        result.rewardStars = Array<Image>("rewardStar", 9, result.transform).ToArray();
        result.nextBtn = Button("next", result.transform, result.GotoNext);
        Button("retry", result.transform, result.GotoRetry);
        Button("menu", result.transform, result.GotoMain);
        result.btnRandomBoxOpen = Button("randomBox", result.transform, result.OpenRandomBox);

        var gift = Popup<RewardGiftPopup>("gift_popup");
        buttons.m_RandomGiftPopup = gift.gameObject;
        // The random box component sits on the same object as the gift popup and is told which
        // gift popup to use.
        gift.gameObject.AddComponent<RandomBoxPopup>().rewardGift = gift;
        gift.btnClose = Button("close", gift.transform, null).gameObject;
        // The close button gets its own PopupClose aimed at the gift popup, besides the one Popup
        // added to the popup object.
        gift.btnClose.AddComponent<PopupClose>().popup = gift.gameObject;
        gift.btnAdView = Button("adView", gift.transform, gift.ShowRewardGift).gameObject;
        Button("open", gift.transform, () => gift.GetComponent<RandomBoxPopup>().Open());
        // Seven slots for the seven icons, in the order of the names below.
        gift.itemType1 = new Image[7];
        var icons = new[] { "icon_shuffle", "icon_del_2", "icon_del_4", "icon_move", "icon_remove", "icon_music", "icon_coin" };
        for (int i = 0; i < icons.Length; i++)
            gift.itemType1[i] = Add<Image>(icons[i], gift.transform);

        var daily = Popup<DailyRewardPopup>("daily_reward_popup");
        data.m_DailyRewardPopup = daily.gameObject;
        daily.gameObject.AddComponent<Animator>();
        // Three bonus layouts. Only the first gets the four next-day backgrounds.
        daily.bonusType = new[]
        {
            Add<DailyRewardType1>("type1", daily.transform).gameObject,
            Add<DailyRewardType2>("type2", daily.transform).gameObject,
            Add<DailyRewardType3>("type3", daily.transform).gameObject
        };
        daily.bonusType[0].GetComponent<DailyRewardType1>().nextDayBGS = Array<Transform>("nextDayBG", 4, daily.bonusType[0].transform).ConvertAll(t => t.gameObject).ToArray();
        daily.buttonGetAdview = Button("getAdview", daily.transform, daily.GetButtonAdView);
        daily.btnGet = Button("get", daily.transform, daily.GetButton).GetComponent<RectTransform>();

        var goldBox = Popup<GoldBoxKeyPopup>("goldbox_popup");
        goldBox.popupClose = goldBox.GetComponent<PopupClose>();
        buttons.m_ClassicGoldBoxBtn.onClick.AddListener(() => buttons.PopupOpen(goldBox.gameObject));
        goldBox.btnAdDouble = Button("adDouble", goldBox.transform, goldBox.OnViewAd);
        goldBox.btnGet = Button("getCoin", goldBox.transform, goldBox.GetCoin);
        // Parented to the gold box popup's parent, the canvas, so the label is not hidden with the
        // popup.
        data.m_Label_GoldBoxCoin = Add<TextMeshProUGUI>("goldBoxCoin", goldBox.transform.parent);
        data.m_CoinParent = Node("coins", canvas);

        var adsFree = Popup<AdsFreePopup>("adsfree_popup");
        Button("purchase", adsFree.transform, adsFree.PurchaseRemoveAds);

        var stats = Popup<StatsPopup>("stats_popup");
        stats.CellObjects = Array<UICharacter>("cell", 12, stats.transform).ToArray();
        // Cell defaults double from 2 (i = 0) to 4096 (i = 11), the same values as the beat layer
        // names.
        for (int i = 0; i < 12; i++)
            stats.CellObjects[i].defaultNum = 2 << i;
        stats.CellCountObjects = Array<Transform>("cellCount", 12, stats.transform).ConvertAll(t => t.gameObject).ToArray();
        stats.CellCountTexts = Array<TextMeshProUGUI>("cellCountText", 12, stats.transform).ToArray();
        // A popup of its own under the canvas, referenced by the stats popup rather than nested in
        // it.
        stats.m_DescScript = Popup<AnimalPopup>("animal_popup");

        var classic = Popup<ClassicModeSelectPopup>("classic_popup");
        // On the stage list's content, so it hides with it when a game starts.
        classic.transform.SetParent(((MainSceneScript)managers[typeof(MainSceneScript)]).stageContents.transform, false);
        foreach (var size in new[] { "4x4", "5x5", "6x6" })
        {
            var button = Button("btn" + size, classic.transform, null);
            button.gameObject.AddComponent<Animator>();
            // btn4x4, btn5x5 and btn6x6 are set by name through reflection; each button also gets
            // an Animator.
            typeof(ClassicModeSelectPopup).GetField("btn" + size).SetValue(classic, button);
        }
        // Made with Add, not Popup, so it has no PopupHelper and Build hides it explicitly.
        data.m_ClassicModeClearPopup = Add<ClassicModeClearPopup>("clear_popup", canvas);

        var collectionGet = Add<CollectionGetPopup>("collection_get_popup", canvas);
        data.m_CollectionGetPopup = collectionGet;
        collectionGet.itemAnimator = Array<Animator>("item", 4, collectionGet.transform).ToArray();
        collectionGet.items = Array<Image>("itemOn", 4, collectionGet.transform).ToArray();
        collectionGet.items_off = Array<Image>("itemOff", 4, collectionGet.transform).ToArray();

        var preview = Popup<CollectionPreviewPopup>("collection_preview");
        preview.pupopClose = preview.GetComponent<PopupClose>();
        preview.animals = Array<Transform>("animal", 12, preview.transform).ConvertAll(t => t.gameObject).ToArray();
        // Reads the gamedata text asset as JSON and takes the first music collection set. The
        // preview shows that set's first mission and the localized text for its language key.
        var collection = JsonUtility.FromJson<GameData>(Resources.Load<TextAsset>("gamedata").text).musicCollectionDataSet[0];
        preview.collectionData = collection.missionData[0];
        preview.collectionDesc = Lean.Localization.LeanLocalization.GetTranslationText(collection.missionData[0].languageKey);
        Button("preview", preview.transform, preview.ButtonPreview);
        Button("close", preview.transform, preview.Close);
        // The back key closes the music popups as their close buttons do, restoring the music.
        preview.GetComponent<PopupHelper>().closeEvent.AddListener(preview.Close);

        data.dailyMissionCompletePopup = Add<DailyMissionCompletePopup>("daily_mission_popup", canvas);
        data.dailyMissionCompletePopup.m_MissionManager = missions;

        var myBgm = Popup<MyBGMSettingPopup>("mybgm_popup");
        myBgm.popupClose = myBgm.GetComponent<PopupClose>();
        myBgm.slots = Array<MyBGMSlot>("slot", 3, myBgm.transform).ToArray();
        foreach (var slot in myBgm.slots)
        {
            // Each of the three slots gets its own play and stop buttons as children.
            slot.btnPlay = Button("play", slot.transform, slot.Play).gameObject;
            slot.btnStop = Button("stop", slot.transform, slot.StopButton).gameObject;
        }
        Button("close", myBgm.transform, myBgm.Close);

        var beat = Popup<BeatSelectPopup2>("beat_popup");
        sound.beatPopup = beat;
        beat.albumCover = Sprites("albumCover", 11);
        beat.m_Button_Select = Button("select", beat.transform, beat.Button_Select).gameObject;
        beat.m_Button_Purchase = Button("purchase", beat.transform, beat.Button_Purchase).gameObject;
        beat.m_Button_Get = Button("get", beat.transform, beat.Button_Get).gameObject;
        Button("close", beat.transform, beat.CloseButton);
        // The back key's close event runs the same CloseButton as the close button.
        beat.GetComponent<PopupHelper>().closeEvent.AddListener(beat.CloseButton);
        beat.scrollView = Node("scrollView", beat.transform).gameObject;
        var beatScroll = beat.scrollView.AddComponent<BeatSelectScrollManager>();
        beatScroll.scroller = Scroller("scroller", beat.scrollView.transform, 720);
        beatScroll.albumImages = Sprites("album", 5);
        beatScroll.prefab = Prefab("albumCell").AddComponent<BoxMusicCellView>();
        Fill(beatScroll.prefab);
        // Hidden until ScrollInit shows it (CloseButton hides it again), so its Awake hands the
        // scroller its delegate before ScrollReset.
        beat.scrollView.SetActive(false);
        foreach (var piece in new[] { "MUSIC_02_PIECE", "MUSIC_03_PIECE", "MUSIC_06_PIECE" })
            Add<MusicPeiceCounter>(piece, beat.transform).musicID = piece;

        var shop = Popup<UIMusicShop>("music_shop");
        shop.scroll = Add<ScrollRect>("scroll", shop.transform);
        shop.scroll.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 800);
        // The scroll rect's own rect serves as its viewport, 720 by 800.
        shop.scroll.viewport = shop.scroll.GetComponent<RectTransform>();
        shop.scroll.content = Node("content", shop.scroll.transform).GetComponent<RectTransform>();
        // One row a set with clips and a title (SetA to SetJ).
        shop.scroll.content.sizeDelta = new Vector2(720, 159 * 10);
        shop.musicShopList = new MusicShopData[10];
        for (int i = 0; i < shop.musicShopList.Length; i++)
        {
            var row = Node("music" + i, shop.scroll.content);
            // Rows step down 159 units, so row 9 sits at y = -1431, inside the 1590-tall content.
            row.localPosition = new Vector3(0, -159 * i, 0);
            shop.musicShopList[i] = new MusicShopData
            {
                id = i.ToString(),
                beatID = (SOUND_SET)i,
                button = Add<Button>("music_image", row),
                background = Add<Image>("bg", row),
                animator = Add<Animator>("animator", row)
            };
        }
        shop.m_newMarks = Array<Transform>("newMark", 2, shop.transform).ConvertAll(t => t.gameObject).ToArray();
        shop.m_Button_Select = Button("select", shop.transform, shop.Button_Select).gameObject;
        shop.m_Button_Purchase = Button("purchase", shop.transform, shop.Button_Purchase).gameObject;
        shop.m_Button_Get = Button("get", shop.transform, shop.Button_Get).gameObject;
        Button("close", shop.transform, shop.CloseButton);
        shop.GetComponent<PopupHelper>().closeEvent.AddListener(shop.CloseButton);
    }

    // ---- helpers

    static Transform Node(string name, Transform parent)
    {
        // Every node gets a RectTransform, so the whole tree is UI.
        var go = new GameObject(name, typeof(RectTransform));
        // false keeps the new node's local position, rotation and scale as created.
        go.transform.SetParent(parent ?? canvas, false);
        return go.transform;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent).gameObject.AddComponent<T>();
    }

    static T Manager<T>() where T : Component
    {
        // The object is named after the type and placed under the canvas, then recorded for Make.
        var c = Add<T>(typeof(T).Name, canvas);
        managers[typeof(T)] = c;
        return c;
    }

    static GameObject Prefab(string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Prefabs get no parent. The host's object lookup skips anything flagged as a prefab.
        go.isPrefab = true;
        return go;
    }

    /// <summary>
    /// A popup: inactive at start, on the back key's stack, closing through its Animator.
    /// </summary>
    static T Popup<T>(string name) where T : Component
    {
        // Popup wires the closer to the popup's own Animator and object.
        var popup = Add<T>(name, canvas);
        popup.gameObject.AddComponent<PopupHelper>();
        popup.gameObject.AddComponent<Animator>();
        // One closer (the pause popup is its own) that hides the popup, not a child Fill would make.
        var closer = popup.GetComponent<PopupClose>() ?? popup.gameObject.AddComponent<PopupClose>();
        closer.animator = popup.GetComponent<Animator>();
        closer.popup = popup.gameObject;
        return popup;
    }

    /// <summary>
    /// A basic popup that shows Accept and No, or Yes and No, when the scene opens it. No also
    /// closes it, as a set OnNo (ResultStagePopup's) runs in place of BasicPopup's Close.
    /// </summary>
    static BasicPopup Basic(string name, bool accept)
    {
        var basic = Popup<BasicPopup>(name);
        // The closer made by Popup doubles as the popup's closer, so No hides it the same way.
        basic.popupCloser = basic.GetComponent<PopupClose>();
        basic.btnAccept = Button("btnAccept", basic.transform, null);
        basic.btnYes = Button("btnYes", basic.transform, null);
        basic.btnNo = Button("btnNo", basic.transform, basic.popupCloser.Close);
        // Only one of Accept and Yes is active, picked by accept: true shows Accept and No, false
        // shows Yes and No.
        basic.btnAccept.gameObject.SetActive(accept);
        basic.btnYes.gameObject.SetActive(!accept);
        return basic;
    }

    /// <summary>
    /// The animator's clip for state calls function on the animator's object (a ScoreJumpAnim) as
    /// it ends.
    /// </summary>
    static Animator EndEvent(Animator animator, string state, string function)
    {
        // The ScoreJumpAnim on the animator's object receives the named function when the clip
        // ends.
        animator.gameObject.AddComponent<ScoreJumpAnim>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController { name = state };
        // The controller maps the state's name to the function name called as its clip ends.
        animator.runtimeAnimatorController.endEvents[state] = function;
        return animator;
    }

    static Button Button(string name, Transform parent, UnityAction onClick)
    {
        var button = Add<Button>(name, parent);
        // A null action leaves the button without listeners, for buttons wired later or through
        // other components.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static EnhancedScroller Scroller(string name, Transform parent, float height)
    {
        var scroller = Add<EnhancedScroller>(name, parent);
        // Scrollers are always 720 wide; only the height varies by caller.
        scroller.GetComponent<RectTransform>().sizeDelta = new Vector2(720, height);
        return scroller;
    }

    /// <summary>
    /// The stage list's row prefab: four stage items, each with its "icon" child.
    /// </summary>
    static UIStageItemView StageRow()
    {
        var row = Prefab("stageRow").AddComponent<UIStageItemView>();
        row.gameObject.AddComponent<LayoutElement>();
        row.randomBoxInfoPrefab = Prefab("randomBoxInfo");
        row.rowCellViews = new UIStageItem[4];
        for (int i = 0; i < 4; i++)
        {
            var item = row.rowCellViews[i] = Add<UIStageItem>("stage" + i, row.transform);
            // The icon is created before Fill runs, so the raycast loop below also covers the
            // children Fill adds.
            Add<Image>("icon", item.transform);
            item.stars = Sprites("star", 4);
            item.missionIcon = Sprites("missionIcon", 10);
            Fill(item);
            // Only the icon takes taps: a locked stage (icon raycastTarget off) refuses them.
            foreach (var graphic in item.GetComponentsInChildren<Graphic>(true))
                graphic.raycastTarget = graphic.name == "icon";
        }
        // Fill runs on the row before the banner line, since that line expects inHouseImage to be
        // set.
        Fill(row);
        // A persistent listener rather than AddListener, since Unity copies persistent calls with
        // a prefab when it is instantiated and does not copy runtime listeners.
        UnityEventTools.AddPersistentListener(row.inHouseImage.gameObject.AddComponent<Button>().onClick, row.BannerClick);
        return row;
    }

    static List<T> Array<T>(string name, int count, Transform parent) where T : Component
    {
        var list = new List<T>();
        for (int i = 0; i < count; i++)
            list.Add(typeof(T) == typeof(Transform) ? (T)(Component)Node(name + i, parent) : Add<T>(name + i, parent));
        return list;
    }

    static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = Resources.Load<Sprite>(name + i);
        return sprites;
    }

    static AudioClip[] Clips(string name, int count, float length)
    {
        var clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
            clips[i] = AudioClip.Create(name + "_" + i, (int)(length * 1000), 1, 1000, false);
        return clips;
    }

    /// <summary>
    /// Sets the unset object references of a game component: the scene's manager of that type, or
    /// a new child object named after the field; sprites, clips and controllers are blanks.
    /// </summary>
    static void Fill(Component c)
    {
        var type = c.GetType();
        // Only game scripts are filled: types with no namespace or in Lorvoro. Engine and library
        // components are left as they are.
        if (type.Namespace != null && type.Namespace != "Lorvoro")
            return;
        // Walks up the base types until MonoBehaviour. DeclaredOnly makes each level list just its
        // own fields, so none is visited twice.
        for (; type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
        {
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Follows Unity's serialization rule: public or marked SerializeField, and not
                // marked NonSerialized.
                if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized)
                    continue;
                var value = f.GetValue(c);
                // Unity objects are compared with their overloaded inequality, so a destroyed
                // reference counts as unset. Other values count as unset only when null.
                if (value is UnityEngine.Object o ? o != null : value != null)
                    continue;
                var made = Make(f.FieldType, f.Name, c.transform);
                // Make gives null for types it doesn't handle, such as arrays and strings; those
                // fields stay unset.
                if (made != null)
                    f.SetValue(c, made);
            }
        }
    }

    static object Make(Type type, string name, Transform parent)
    {
        if (type == typeof(GameObject))
            return Node(name, parent).gameObject;
        if (type == typeof(Transform) || type == typeof(RectTransform))
            return Node(name, parent);
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
        {
            // A field typed as a manager, such as Sound_Manager, gets the scene's instance, not a
            // new object.
            if (managers.TryGetValue(type, out var manager))
                return manager;
            // A new component is filled in turn, so its own unset references get children too.
            var c = Node(name, parent).gameObject.AddComponent(type);
            Fill(c);
            return c;
        }
        // Sprites and textures are loaded from Resources by the field name.
        if (type == typeof(Sprite))
            return Resources.Load<Sprite>(name);
        if (type == typeof(Texture) || type == typeof(Texture2D))
            return Resources.Load<Texture2D>(name);
        if (type == typeof(AudioClip))
            return AudioClip.Create(name, 0, 1, 1000, false);
        // A blank controller named after the field, with no end events.
        if (type == typeof(RuntimeAnimatorController))
            return new RuntimeAnimatorController { name = name };
        return null;
    }
}
