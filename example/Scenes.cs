// The example host's scenes and prefabs: the objects each scene's scripts look up or are wired to,
// with blank placeholders for art (sprites, sounds, models, effects).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using GameLogic.Car;
using GameLogic.GameMain;
using GameLogic.Scene.GameScene;
using GameLogic.Symbols;
using GameLogic.UI;
using GameLogic.UI.UIInput;

/// <summary>
/// Each builder creates a scene's objects and fills the serialized fields its scripts read, as a
/// scene file would. Sprites, clips and materials are created only by name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer 5 is Unity's built-in UI layer; every button is placed on it.
    /// </summary>
    const int LAYER_UI = 5;

    /// <summary>
    /// Together with Fx_1007, these ids give the car five Fx_ anchor objects.
    /// </summary>
    static readonly string[] ms_arrEffectId = new string[] { "1001", "1002", "1004", "1005" };

    /// <summary>
    /// Registers the three scenes and every prefab of the resource table; server is where the
    /// licence check and the leaderboard go.
    /// </summary>
    public static void Register(string strServer)
    {
        // LoadFlag gets the full auth path, while SCR_NetWork gets only the base and builds its
        // own routes from it.
        LoadFlag.Url_1 = strServer + "/games/auth";
        SCR_NetWork.Url_Server = strServer;
        EngineHost.RegisterScene("Loading", BuildLoading);
        EngineHost.RegisterScene("Demo2Scene_UI", BuildMenu);
        EngineHost.RegisterScene("Demo2Scene", BuildGame);
        // Each prefab is registered under its Resources path, the dictionary value; its builder is
        // chosen by the table name, the key, which the lambda keeps and uses when it is called.
        foreach (KeyValuePair<string, string> item in ResourcePathConstant.Instance.DictResPath)
        {
            string strName = item.Key;
            EngineHost.RegisterPrefab(item.Value, () => BuildPrefab(strName));
        }
    }

    #region helpers
    /// <summary>
    /// The parent is set before localPosition, so vecLocal is relative to the parent; with a null
    /// parent the object is a root and vecLocal is its world position.
    /// </summary>
    static GameObject Obj(string strName, Transform parent, Vector3 vecLocal)
    {
        GameObject go = new GameObject(strName);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.transform.localPosition = vecLocal;
        return go;
    }

    static GameObject Obj(string strName, Transform parent)
    {
        return Obj(strName, parent, Vector3.zero);
    }

    static Text Label(string strName, Transform parent, string strText)
    {
        Text text = Obj(strName, parent).AddComponent<Text>();
        text.text = strText;
        return text;
    }

    static Image Picture(string strName, Transform parent, string strSprite)
    {
        Image image = Obj(strName, parent).AddComponent<Image>();
        image.sprite = new Sprite(strSprite);
        return image;
    }

    /// <summary>
    /// Returns the same object, so it can wrap an Obj call inline.
    /// </summary>
    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// A short effect that hides itself when its particles are gone.
    /// </summary>
    static GameObject ClickEffect(string strName, Transform parent)
    {
        // OnlyDeactivate makes the effect hide rather than be destroyed, so the same object can be
        // shown again on the next click. It starts inactive.
        GameObject go = Obj(strName, parent);
        go.AddComponent<ParticleSystem>().duration = 0.5f;
        go.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The 2 x 1 x 0.2 box is what the laser ray hits. Every button gets a hidden SelectEffect
    /// child for its selection state.
    /// </summary>
    static T Button<T>(string strName, Transform parent, Vector3 vecLocal, EBtnType eType) where T : SCR_BtnType
    {
        GameObject go = Obj(strName, parent, vecLocal);
        go.layer = LAYER_UI;
        go.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.2f);
        T btn = go.AddComponent<T>();
        btn._btnType = eType;
        btn._goSelectEffect = Hidden(Obj("SelectEffect", go.transform));
        return btn;
    }

    static Transform Camera(Transform parent)
    {
        GameObject go = Obj("Main Camera", parent);
        // Camera.main finds a camera by the MainCamera tag, so the scripts can reach it without a
        // reference.
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        return go.transform;
    }

    static GameObject Sound(string strName, float fLength, bool bPlay)
    {
        GameObject go = new GameObject(strName);
        AudioSource audio = go.AddComponent<AudioSource>();
        // Whether the sound starts by itself depends only on bPlay, through playOnAwake.
        audio.clip = new AudioClip(strName, fLength);
        audio.playOnAwake = bPlay;
        return go;
    }
    #endregion

    static void BuildLoading()
    {
        // With no parent, the camera is a root object at the origin.
        Camera(null);
        new GameObject("LoadFlag").AddComponent<LoadFlag>();
        new GameObject("Quit").AddComponent<Quit>();
    }

    static void BuildMenu()
    {
        // Created first, so Global.IsChinese is set before the other Awakes.
        SCR_LanguageMgr lang = new GameObject("LanguageMgr").AddComponent<SCR_LanguageMgr>();
        GameObject goTitle = Obj("Title", null, new Vector3(0, 5, 10));
        Label("EN_Label_Level", goTitle.transform, "Select a stage");
        Label("CH_Lable_Level", goTitle.transform, "选择关卡");
        // Both language versions of the title sit under one parent in the manager's list, so the
        // manager can switch between them.
        lang._arrLangParent = new GameObject[] { goTitle };

        SCR_UISpriteAtls atlas = new GameObject("UISpriteAtls").AddComponent<SCR_UISpriteAtls>();
        // The six grade sprites Level_0 to Level_5 end up keyed "0" to "5" by SCR_UISpriteAtls.
        atlas._arrLevelImage = new Sprite[6];
        for (int i = 0; i < 6; i++)
        {
            atlas._arrLevelImage[i] = new Sprite("Level_" + i);
        }
        new GameObject("ResourcesMgr").AddComponent<SCR_ResourcesMgr>();

        GameObject goRig = Obj("CameraRig", null);
        Camera(goRig.transform);
        // The menu laser sits half a unit below the camera, inside the rig, so it moves with the
        // rig.
        Transform laser = Obj("ControllerLaser", goRig.transform, new Vector3(0, -0.5f, 0)).transform;

        // Chapter windows, one shown at a time, at the same place in front of the camera.
        SCR_CameraMove cameraMove = new GameObject("CameraMove").AddComponent<SCR_CameraMove>();
        // These three arrays run in parallel by chapter index: window, index marker, and camera
        // anchor.
        cameraMove._arrWnd = new GameObject[5];
        cameraMove._arrWndIndex = new GameObject[5];
        cameraMove._arrTrans = new Transform[5];
        for (int c = 0; c < 5; c++)
        {
            GameObject goWnd = Obj("Chapter" + c, null, new Vector3(0, 0, 10));
            Animator animator = goWnd.AddComponent<Animator>();
            // Each of the four window states lasts 0.5 seconds.
            foreach (string strState in new string[] { "N_Appear_tor", "L_Appear_tor", "N_DisAppear_tor", "L_DisAppear_tor" })
            {
                animator.AddState(strState, 0.5f);
            }
            animator.behaviours.Add(new sAni_MainSceneManager());
            cameraMove._arrWnd[c] = goWnd;
            // Index markers form a row on the rig at x from -2 to 2, and anchors are 100 units
            // apart. For chapter 3 the marker is at (1,-4,10) and the anchor at (300,0,0).
            cameraMove._arrWndIndex[c] = Obj("Index" + c, goRig.transform, new Vector3(-2 + c, -4, 10));
            cameraMove._arrTrans[c] = Obj("Anchor" + c, null, new Vector3(c * 100, 0, 0)).transform;
            // Chapter 0 has one stage at the centre. Each other chapter has four stages, numbered
            // from 1, at x = -4.5 + 3(s-1): -4.5, -1.5, 1.5 and 4.5.
            int uStageCount = c == 0 ? 1 : 4;
            for (int s = 1; s <= uStageCount; s++)
            {
                float fX = c == 0 ? 0 : -4.5f + 3 * (s - 1);
                StageButton(goWnd.transform, c, s, new Vector3(fX, 0, 0));
            }
        }

        SCR_WndMgr wndMgr = new GameObject("WndMgr").AddComponent<SCR_WndMgr>();
        wndMgr._transCamera = goRig.transform;
        string[] arrName = new string[] { "Last", "Next", "Lang", "Rank" };
        EBtnType[] arrType = new EBtnType[] { EBtnType.eBt_Last, EBtnType.eBt_Next, EBtnType.eBt_Lang, EBtnType.eBt_Rank };
        Vector3[] arrPos = new Vector3[] { new Vector3(-8, 0, 10), new Vector3(8, 0, 10), new Vector3(0, 3, 10), new Vector3(0, -3, 10) };
        // Only the first three buttons (Last, Next and Lang) fill these arrays, each with an
        // Enabled and a Disabled child. Rank has neither.
        wndMgr._arrChpBtn = new BoxCollider[3];
        wndMgr._arrEnableBtn = new GameObject[3];
        wndMgr._arrDisableBtn = new GameObject[3];
        GameObject[] arrClick = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            SCR_BtnType btn = Button<SCR_BtnType>(arrName[i], goRig.transform, arrPos[i], arrType[i]);
            arrClick[i] = ClickEffect("ClickEffect", btn.transform);
            if (i < 3)
            {
                wndMgr._arrChpBtn[i] = btn.GetComponent<BoxCollider>();
                wndMgr._arrEnableBtn[i] = Obj("Enabled", btn.transform);
                wndMgr._arrDisableBtn[i] = Obj("Disabled", btn.transform);
            }
        }
        // Click effects in the order Last, Next, Rank, Lang.
        wndMgr._arrEffectClick = new GameObject[] { arrClick[0], arrClick[1], arrClick[3], arrClick[2] };

        SCR_InputMgr input = new GameObject("InputMgr").AddComponent<SCR_InputMgr>();
        input.controllerLaser = laser;

        // The leaderboard hides itself in Awake; its error panel stands beside it.
        GameObject goScore = Obj("ScoreWnd", goRig.transform, new Vector3(0, 0, 8));
        SCR_ScoreWndMgr score = goScore.AddComponent<SCR_ScoreWndMgr>();
        // Rows 0 to 9 are the top ten and row 10 is the player's own row, the only one with an
        // index label for the rank. Rows step down 0.6 units from y=4, so row 10 is at y=-2.
        score._arrRankParent = new GameObject[11];
        for (int i = 0; i < 11; i++)
        {
            GameObject goRow = Obj(i < 10 ? "Row" + i : "PlayerRow", goScore.transform, new Vector3(0, 4 - i * 0.6f, 0));
            if (i == 10)
            {
                Label("index", goRow.transform, string.Empty);
            }
            Label("name", goRow.transform, string.Empty);
            Label("score", goRow.transform, string.Empty);
            score._arrRankParent[i] = goRow;
        }
        // The error panel is a child of the rig, not of ScoreWnd, so hiding the leaderboard leaves
        // it as it was.
        score._goError = Obj("Error", goRig.transform, new Vector3(0, 0, 8));
        Label("Text", score._goError.transform, "Network error");

        new GameObject("Quit").AddComponent<Quit>();
    }

    static void StageButton(Transform parent, int uChapter, int uStage, Vector3 vecLocal)
    {
        // Every stage button has the type eBt_Stage1; stages are told apart only by _Chapter and
        // _Stage.
        SCR_StageBtnType btn = Button<SCR_StageBtnType>("Stage" + uChapter + "_" + uStage, parent, vecLocal, EBtnType.eBt_Stage1);
        btn._Chapter = uChapter;
        btn._Stage = uStage;
        btn._goLock = Obj("Lock", btn.transform);
        btn._text_En_Name_Lock = Label("Name", btn._goLock.transform, string.Empty);
        btn.unLockChinese = Label("LockText", btn._goLock.transform, string.Empty);
        btn._goUnLock = Obj("UnLock", btn.transform);
        btn._text_En_Name_UnLock = Label("Name", btn._goUnLock.transform, string.Empty);
        btn._textScore = Label("Score", btn._goUnLock.transform, string.Empty);
        // The grade picture starts with Level_0 until a script replaces its sprite.
        btn._Level = Picture("Level", btn._goUnLock.transform, "Level_0");
        // The warning sits one unit above the button and starts hidden.
        btn._goWarn = Hidden(Obj("Warn", btn.transform, new Vector3(0, 1, 0)));
        Label("EN_Label_Level", btn._goWarn.transform, string.Empty);
    }

    static void BuildGame()
    {
        GameObject goCar = new GameObject("Car");
        goCar.AddComponent<BoxCollider>();
        // The camera, laser and effect anchors are children of Car, so they move with the vehicle.
        Camera(goCar.transform);
        // Here the laser is half a unit above the camera, not below it as in the menu.
        Transform laser = Obj("ControllerLaser", goCar.transform, new Vector3(0, 0.5f, 0)).transform;
        Obj("Parent_Tip", goCar.transform, new Vector3(0, 2, -6));
        Obj("Fx_1007", goCar.transform);
        foreach (string strEffect in ms_arrEffectId)
        {
            Obj("Fx_" + strEffect, goCar.transform);
        }
        SCR_CarMoveMgr car = goCar.AddComponent<SCR_CarMoveMgr>();
        car._materialSky = new Material("Sky");
        car._ShowTime = Label("ShowTime", goCar.transform, string.Empty);

        Animation ring = Obj("Ring", goCar.transform).AddComponent<Animation>();
        // Each clip is added under its own name, so it can be played by that name; one lasts 0.5
        // seconds and the other 1 second.
        ring.AddClip(new AnimationClip("GuangquanTiaodong_1", 0.5f), "GuangquanTiaodong_1");
        ring.AddClip(new AnimationClip("GuangquanIdel_1", 1f), "GuangquanIdel_1");
        car._aniQiu = ring;

        car._arrEffect = new GameObject[5];
        // Makes StageEffect1 to StageEffect5, each with Effect_1 to Effect_3, all hidden until a
        // script shows one.
        for (int i = 0; i < 5; i++)
        {
            GameObject goEffect = Obj("StageEffect" + (i + 1), goCar.transform);
            for (int j = 1; j <= 3; j++)
            {
                Obj("Effect_" + j, goEffect.transform);
            }
            car._arrEffect[i] = Hidden(goEffect);
        }

        // Pause window with its panel of Ok and Cancel, in front of the vehicle.
        GameObject goPause = Obj("PauseWnd", goCar.transform, new Vector3(0, 1, -5));
        car._wndPause = goPause.AddComponent<InterfaceAnimManager>();
        GameObject goPanel = Obj("PausePanel", goPause.transform);
        Button<SCR_BtnType>("Ok", goPanel.transform, new Vector3(-1.5f, 0, 0), EBtnType.eBt_Ok);
        Button<SCR_BtnType>("Cancel", goPanel.transform, new Vector3(1.5f, 0, 0), EBtnType.eBt_Cancle);
        // The panel and window both start inactive; SCR_InputMgr is also given the panel, through
        // pausePanel.
        goPanel.SetActive(false);
        goPause.SetActive(false);

        // Results window, shown by InvokeEnd.
        GameObject goOver = Obj("GameOver", goCar.transform, new Vector3(0, 1, -6));
        SCR_GameOver over = goOver.AddComponent<SCR_GameOver>();
        over._goOver = Obj("Over", goOver.transform);
        over.gameover = Picture("Title", over._goOver.transform, "GameOver");
        // Sprite order is Chinese first, then English, as in the guide lists below.
        over.sprites = new Sprite[] { new Sprite("GameOver_CN"), new Sprite("GameOver_EN") };
        over.score = Label("ScoreLabel", over._goOver.transform, string.Empty);
        over._textScore = Label("Score", over._goOver.transform, string.Empty);
        over.Lv = Label("LvLabel", over._goOver.transform, string.Empty);
        over.TouchContinue = Label("TouchContinue", over._goOver.transform, string.Empty);
        // The stars parent starts hidden; the five stars inside it are active, so showing the
        // parent shows all five.
        over._parentStar = Hidden(Obj("Stars", over._goOver.transform));
        over._arrStar = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            over._arrStar[i] = Obj("Star" + (i + 1), over._parentStar.transform);
        }
        over._goPassTip = Hidden(Obj("PassTip", goOver.transform));
        Label("Text", over._goPassTip.transform, "All stages passed");
        over._goPassEffectPoint = Obj("PassEffectPoint", goOver.transform, new Vector3(0, 3, 0));
        car._wndOver = over;
        goOver.SetActive(false);

        // Tutorial hints, the first and last with a sprite per language.
        GameObject goGuide = Obj("Guide", goCar.transform, new Vector3(0, 1, -4));
        car._GameGuide = goGuide.AddComponent<SCR_GameGuide>();
        // Six hints, Guide1 to Guide6. Hints 1 and 6 also get a Chinese and an English sprite from
        // LanguageInGameScene.
        SpriteRenderer[] arrHint = new SpriteRenderer[6];
        for (int i = 0; i < 6; i++)
        {
            arrHint[i] = Obj("Hint" + (i + 1), goGuide.transform).AddComponent<SpriteRenderer>();
            arrHint[i].sprite = new Sprite("Guide" + (i + 1));
        }
        LanguageInGameScene langGame = goGuide.AddComponent<LanguageInGameScene>();
        langGame.gd_1 = arrHint[0];
        langGame.gd_6 = arrHint[5];
        langGame.Gd_1 = new List<Sprite> { new Sprite("Guide1_CN"), new Sprite("Guide1_EN") };
        langGame.Gd_6 = new List<Sprite> { new Sprite("Guide6_CN"), new Sprite("Guide6_EN") };

        GameObject goCut = Obj("CutDown", goCar.transform, new Vector3(0, 1, -4));
        car._CutDown = goCut.AddComponent<SCR_GameCutDown>();
        // Four countdown images, Number_0 to Number_3, all hidden at first.
        car._CutDown._arrImgCutDown = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            car._CutDown._arrImgCutDown[i] = Hidden(Picture("Cut" + i, goCut.transform, "Number_" + i).gameObject);
        }

        new GameObject("RefreshSymbolMgr").AddComponent<SCR_RefreshSymbolMgr>();
        new GameObject("OperatorsSymbol").AddComponent<SCR_OperatorsSymbol>();
        new GameObject("ResourcesMgr").AddComponent<SCR_ResourcesMgr>();
        SCR_InputMgr input = new GameObject("InputMgr").AddComponent<SCR_InputMgr>();
        input.controllerLaser = laser;
        input.pausePanel = goPanel;
        new GameObject("Quit").AddComponent<Quit>();
    }

    #region prefabs
    /// <summary>
    /// Name tests run in order and the first match wins. A name that starts with 歌曲 and also ends
    /// with 音效 therefore becomes a 30-second clip that does not play on awake.
    /// </summary>
    static GameObject BuildPrefab(string strName)
    {
        if (strName == "网络")
        {
            GameObject go = new GameObject(strName);
            go.AddComponent<SCR_NetWork>();
            return go;
        }
        if (strName.StartsWith("歌曲"))
        {
            return Sound(strName, 30f, false);
        }
        if (strName.EndsWith("音效"))
        {
            // Lengths: 0.2 s for 点击音效, 1 s for 结束音效, 2 s for 转动音效, and 1.5 s for any other.
            float fLength = strName == "点击音效" ? 0.2f : strName == "结束音效" ? 1f : strName == "转动音效" ? 2f : 1.5f;
            return Sound(strName, fLength, true);
        }
        if (strName.EndsWith("跑道特效"))
        {
            // Drops the first character and the four-character suffix. "1下坡跑道特效" (7 characters)
            // gives Substring(1,2) = "下坡"; a 5-character name gives an empty kind, and so a bare
            // object.
            return Road(strName, strName.Substring(1, strName.Length - 5));
        }
        if (strName.EndsWith("符号模型"))
        {
            GameObject go = new GameObject(strName);
            go.AddComponent<SCR_SymbolItem>();
            Obj("Model", go.transform);
            // Only names starting with "4" or "5" get Start and End children.
            if (strName.StartsWith("4") || strName.StartsWith("5"))
            {
                Obj("Start", go.transform);
                Obj("End", go.transform);
            }
            return go;
        }
        // These get a particle system only, with no auto-destruct and no sprite.
        if (strName.EndsWith("操作特效"))
        {
            GameObject go = new GameObject(strName);
            go.AddComponent<ParticleSystem>();
            return go;
        }
        GameObject goTip = new GameObject(strName);
        // Anything not matched above gets an auto-destructing particle system: 1.2 s for names
        // starting with 烟花, 0.8 s for the rest.
        goTip.AddComponent<ParticleSystem>().duration = strName.StartsWith("烟花") ? 1.2f : 0.8f;
        goTip.AddComponent<CFX_AutoDestructShuriken>();
        if (strName == "COMBO")
        {
            // Three digit groups, each holding ten children "0" to "9" with sprites Digit_0 to
            // Digit_9.
            foreach (string strDigit in new string[] { "百", "十", "个" })
            {
                Transform digit = Obj(strDigit, goTip.transform).transform;
                for (int i = 0; i < 10; i++)
                {
                    Obj(i.ToString(), digit).AddComponent<SpriteRenderer>().sprite = new Sprite("Digit_" + i);
                }
            }
        }
        else if (!strName.StartsWith("烟花"))
        {
            goTip.AddComponent<SpriteRenderer>().sprite = new Sprite("Tip_" + strName);
        }
        return goTip;
    }

    /// <summary>
    /// Road pieces travel toward local -z. A special piece has waypoints under parent_Roads, an
    /// End_Point where the next straight starts, and start and end trigger flags.
    /// </summary>
    static GameObject Road(string strName, string strKind)
    {
        GameObject go = new GameObject(strName);
        // An empty kind gives a plain straight piece with no SCR_SpecialRoad.
        if (strKind == string.Empty)
        {
            return go;
        }
        SCR_SpecialRoad road = go.AddComponent<SCR_SpecialRoad>();
        List<Vector3> lstPoint = new List<Vector3>();
        Vector3 vecEnd;
        float fEndYaw = 0;
        if (strKind == "下坡" || strKind == "上坡")
        {
            // 下坡 goes down 5 units and 上坡 up 5, reaching full depth at z=-18 and level again by
            // z=-33.
            float fDepth = strKind == "下坡" ? -5f : 5f;
            road._eRoadType = ERoadType.eRt_Slope;
            lstPoint.AddRange(new Vector3[] { new Vector3(0, 0, -3), new Vector3(0, fDepth * 0.5f, -9), new Vector3(0, fDepth, -18), new Vector3(0, fDepth * 0.5f, -27), new Vector3(0, 0, -33), new Vector3(0, 0, -35) });
            vecEnd = new Vector3(0, 0, -36);
        }
        else if (strKind == "转弯")
        {
            // A loop of radius 9 between two short straights, drifting 2 units sideways.
            road._eRoadType = ERoadType.eRt_Quan;
            lstPoint.Add(new Vector3(0, 0, -4));
            for (int i = 0; i <= 16; i++)
            {
                // i runs from 0 to 16, so θ goes from 0 to 2π and x drifts from 0 to 2. For i=0
                // the point is (0,0,-9), for i=4 it is (0.5,9,-18), for i=8 it is (1,18,-9), and
                // for i=16 it is (2,0,-9).
                float fTheta = Mathf.PI * 2 * i / 16;
                lstPoint.Add(new Vector3(2f * i / 16, 9 - 9 * Mathf.Cos(fTheta), -9 - 9 * Mathf.Sin(fTheta)));
            }
            lstPoint.Add(new Vector3(2, 0, -14));
            vecEnd = new Vector3(2, 0, -18);
        }
        else
        {
            // Only exactly 左转 is a left turn; every other kind reaching here is a right turn. Left
            // ends at (1.2,0,-3.2) with yaw -45; right ends at (-1.2,0,-3.2) with yaw 45.
            float fSide = strKind == "左转" ? 1 : -1;
            road._eRoadType = fSide > 0 ? ERoadType.eRt_TurnL : ERoadType.eRt_TurnR;
            lstPoint.Add(new Vector3(0, 0, -2));
            vecEnd = new Vector3(1.2f * fSide, 0, -3.2f);
            fEndYaw = -45 * fSide;
        }
        // Waypoints are named P0, P1 and so on, in list order.
        Transform parentRoads = Obj("parent_Roads", go.transform).transform;
        for (int i = 0; i < lstPoint.Count; i++)
        {
            Obj("P" + i, parentRoads, lstPoint[i]);
        }
        GameObject goEnd = Obj("End_Point", go.transform, vecEnd);
        goEnd.transform.localEulerAngles = new Vector3(0, fEndYaw, 0);
        // The start flag sits at the piece's origin.
        Flag("StartFlag", go.transform, Vector3.zero, true);
        // On slopes the end flag lies past the last waypoint; on turns and loops it covers
        // End_Point, where the vehicle is put back when it enters.
        Flag("EndFlag", go.transform, road._eRoadType == ERoadType.eRt_Slope ? vecEnd + Vector3.back : vecEnd, false);
        return go;
    }

    static void Flag(string strName, Transform parent, Vector3 vecLocal, bool bStart)
    {
        GameObject go = Obj(strName, parent, vecLocal);
        // Each flag is a 3 x 3 x 0.5 box, and _bStart tells the start flag from the end flag.
        go.AddComponent<BoxCollider>().size = new Vector3(3, 3, 0.5f);
        go.AddComponent<SCR_SpecialRoadFlag>()._bStart = bStart;
    }
    #endregion
}
