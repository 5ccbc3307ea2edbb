/*
 * Exercises small game components inside scenes built in code. Build registers a callback as the
 * body of one scene and loads it, Obj and Add create positioned objects with components, and Near
 * compares vectors within a thousandth. Each test fills locals from inside the callback, then
 * drives keys, mouse, controller values and time through EngineHost and checks positions,
 * activity, counts and texts. Each test ends by asserting that EngineHost recorded no exceptions,
 * so a component that throws during a step fails the test even when its visible result looks
 * right.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameEngine.SaveData;
using GameLogic.UI;
using HVRSampleUtil;
using Xunit;

// Shape tools, view helpers, effect and scene helpers.
public class HelperTests : EngineTest
{
    /// <summary>
    /// Empty subclass so a component of the HVRRaycasterBase kind can be added to an object and its
    /// GetRay called directly; it adds no behaviour of its own.
    /// </summary>
    class Raycaster : HVRRaycasterBase
    {
    }

    /// <summary>
    /// Every test registers under the same name Test, and the objects created by the callback are
    /// read right after Build returns, which is why tests capture them into locals declared outside
    /// the lambda.
    /// </summary>
    static void Build(Action build)
    {
        EngineHost.RegisterScene("Test", build);
        EngineHost.LoadScene("Test");
    }

    /// <summary>
    /// With a null parent the object stays at the scene root; the position is set after parenting,
    /// so fX is a world x, not a local one.
    /// </summary>
    static GameObject Obj(string strName, Transform parent = null, float fX = 0)
    {
        GameObject go = new GameObject(strName);
        go.transform.parent = parent;
        go.transform.position = new Vector3(fX, 0, 0);
        return go;
    }

    static T Add<T>(string strName, Transform parent = null) where T : Component
    {
        return Obj(strName, parent).AddComponent<T>();
    }

    /// <summary>
    /// A distance tolerance of 0.001 absorbs float error from sine, cosine and Euler angle
    /// conversions.
    /// </summary>
    static void Near(Vector3 vecExpected, Vector3 vecActual)
    {
        Assert.True(Vector3.Distance(vecExpected, vecActual) < 0.001f);
    }

    [Fact]
    public void ShapeToolsLayOutCubesOnW()
    {
        Parabola parabola = null;
        DrawCircle circle = null;
        DrawLine line = null;
        Build(() =>
        {
            // The template cube sits at world x = 1, and the first parabola copy keeps that x, as
            // the expected point (1, 6, -3) shows.
            GameObject goCube = Obj("Cube", null, 1);
            parabola = Add<Parabola>("Parabola");
            parabola._prefabCube = goCube;
            // _Num = 3 gives the 6 children checked below; the first has x = -3, so y = 9 - 3 = 6
            // and z = -3.
            parabola._Num = 3;
            parabola._Length = 3;
            circle = Add<DrawCircle>("Circle");
            circle._goCube = goCube;
            circle.m_Radius = 2;
            // m_Theta is the angle step: 0 to 6 by 1 stays below 2π ≈ 6.28, which is why there are
            // 7 children.
            circle.m_Theta = 1;
            line = Add<DrawLine>("Line");
            line._goCube = goCube;
            // Five control points at x = 0 to 4; of the 50 curve points, indices 0, 4, ..., 48 get
            // a cube, which makes 13.
            for (int i = 0; i < 5; i++)
            {
                line.gameOjbet_tran.Add(Obj("P" + i, null, i).transform);
            }
        });
        // A second press replaces the copies.
        for (int uPress = 0; uPress < 2; uPress++)
        {
            // Counts that stay at 6, 7 and 13 on the second pass show that the old copies were
            // removed, not added to.
            Input.PressKey(KeyCode.W);
            EngineHost.Step();
            // 2*_Num cubes at y = x^2 + x, z = x, x from -3 by 1.
            Assert.Equal(6, parabola.transform.childCount);
            Near(new Vector3(1, 6, -3), parabola.transform.GetChild(0).position);
            // Theta 0..6 by 1 on radius 2, dropping 9.5 per full turn.
            Assert.Equal(7, circle.transform.childCount);
            Near(new Vector3(2 * Mathf.Cos(1), -9.5f / (2 * Mathf.PI), 2 * Mathf.Sin(1)), circle.transform.GetChild(1).localPosition);
            // Every 4th of 50 points of the curve gets a cube.
            Assert.Equal(13, line.transform.childCount);
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ViewHelpersTurnCamerasRaysAndRig()
    {
        Transform mi = null, cam = null, follower = null, set = null;
        Camera camBack = null;
        Raycaster raycaster = null;
        Build(() =>
        {
            mi = Obj("Mi").transform;
            Add<MouseControl>("MouseControl").mi = mi;
            cam = Add<Camera>("Main Camera").transform;
            // The MainCamera tag lets Camera.main find this camera, and its 45° yaw is what
            // SetCamera and the follower take over.
            cam.tag = "MainCamera";
            cam.eulerAngles = new Vector3(0, 45, 0);
            follower = Add<SCR_RotateCamera>("Follower").transform;
            set = Obj("SetCamera").transform;
            for (int i = 0; i < 3; i++)
            {
                Obj("C" + i, set);
            }
            // SetCamera gets the camera as parentTransform; child 2 is checked for the same 45°
            // yaw.
            set.gameObject.AddComponent<SetCamera>().parentTransform = cam;
            camBack = Add<Camera>("Back", Obj("Background").transform);
            camBack.backgroundColor = Color.red;
            // cameraBackground sits on the parent object and turns the red background of the child
            // camera black during the build.
            camBack.transform.parent.gameObject.AddComponent<cameraBackground>();
            // The line object at x = 1 gives the x of the ray origin checked later.
            Add<HVRLinePointer>("Pointer").m_Line = Obj("Line", null, 1);
            raycaster = Add<Raycaster>("Raycaster");
        });
        Assert.Equal(45, set.GetChild(2).eulerAngles.y, 3);
        Assert.Equal(Color.black, camBack.backgroundColor);

        // LeftShift + middle button: yaw adds up, pitch stops at 80.
        Input.SetKey(KeyCode.LeftShift, true);
        Input.SetMouseButton(2, true);
        Input.SetAxis("Mouse X", 2);
        Input.SetAxis("Mouse Y", 10);
        // Two frames of 1/60 s each; an Euler x of 280 is -80 stored in the 0 to 360 range, the
        // pitch limit, while yaw 20 is the sum over both frames.
        EngineHost.Run(2 / 60f);
        Near(new Vector3(280, 20, 0), mi.localEulerAngles);
        Near(cam.forward, follower.forward);

        // On Android the ray starts m_ObjForwardDir along the line's forward.
        HVRController.m_ObjForwardDir = 0.5f;
        Near(new Vector3(1, 0, 0.5f), raycaster.GetRay().origin);

        // StartMove in the menu: after 1 s, only the last of two quick calls.
        CSSaveData.saveData("Guide", "Finish", "逻辑数据");
        Load("Demo2Scene_UI");
        EngineHost.Run(0.2f);
        Transform rig = Find("CameraRig").transform;
        // The second call comes 0.5 s after the first; Chapter1 is missing 0.9 s after it and
        // present 1.2 s after it, so the first call's move, which would have ended at 1 s, was
        // dropped.
        SCR_CameraMove.Instance.StartMove(2, true);
        EngineHost.Run(0.5f);
        SCR_CameraMove.Instance.StartMove(0, true);
        EngineHost.Run(0.9f);
        Assert.Null(Find("Chapter1"));
        EngineHost.Run(0.3f);
        Assert.NotNull(Find("Chapter1"));
        // Midway the rig lies between its start and x = 100; one more second brings it to the
        // target.
        Assert.InRange(rig.position.x, 1, 99);
        EngineHost.Run(1);
        Near(new Vector3(100, 0, 0), rig.position);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EffectAndSceneHelpers()
    {
        GameObject goDestroy = null, goHide = null, goStat = null;
        ParticleSystem psShow = null;
        Animator animator = null;
        SetVisible visible = null;
        Transform battery = null;
        SCR_SelectWndAnimManager select = null;
        GameObject[] arrPanel = new GameObject[3];
        // The keeper list is reached through the type and outlives a single test, so it is cleared
        // before the scene adds a new Keeper.
        DoNotDestroyOnLoad_perName.list.Clear();
        Build(() =>
        {
            goDestroy = Add<ParticleSystem>("Destroy").gameObject;
            goDestroy.AddComponent<CFX_AutoDestructShuriken>();
            goHide = Add<ParticleSystem>("Hide").gameObject;
            goHide.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
            // Only the object and its direct children count.
            goStat = Add<ParticleSystem>("Stat").gameObject;
            // Stat and Child count but Deep, a grandchild, does not, which gives the 2 systems
            // checked later.
            Add<ParticleSystem>("Deep", Add<ParticleSystem>("Child", goStat.transform).transform);
            goStat.AddComponent<SCR_ParticleStatistics>();
            psShow = Add<ParticleSystem>("Effect", Obj("Show").transform);
            psShow.transform.parent.gameObject.AddComponent<SCR_EffectChapterShow>()._goEffect = psShow.gameObject;

            animator = Add<Animator>("Ring");
            animator.AddState("GuangquanTiaodong", 0.5f);
            animator.AddState("N_DisAppear_tor", 0.5f);
            animator.behaviours.Add(new sAni_GuangQuanMgr());
            animator.behaviours.Add(new sAni_MainSceneManager());
            visible = Add<SetVisible>("Visible");
            visible.childs = new List<GameObject> { Obj("A") };
            battery = Add<HVRBattery>("Battery").transform;
            for (int i = 0; i < 4; i++)
            {
                Obj("level" + i, battery);
            }
            Add<DoNotDestroyOnLoad_perName>("Keeper");

            for (int i = 0; i < 3; i++)
            {
                arrPanel[i] = Add<InterfaceAnimManager>("Panel" + i).gameObject;
                arrPanel[i].SetActive(false);
            }
            select = Add<SCR_SelectWndAnimManager>("Select");
            select.autoStart = true;
            select._arrChapter = arrPanel;
            select._textName = Add<Text>("Title");
            select._goLastBtn = Obj("LastBtn");
            select._goNextBtn = Obj("NextBtn");
        });
        EngineHost.Run(0.9f);
        Assert.Equal(20, SCR_ParticleStatistics.GetParticleCounts());
        // Checked every 0.5 s: destroyed, or only hidden.
        Assert.True(goDestroy != null && goHide.activeSelf);
        EngineHost.Run(0.7f);
        Assert.True(goDestroy == null);
        Assert.False(goHide == null || goHide.activeSelf);
        Assert.Equal(2, SCR_ParticleStatistics.GetParticleSystemCounts());
        // The count drops to 0 once Stat is inactive, so inactive systems are not counted.
        goStat.SetActive(false);
        Assert.Equal(0, SCR_ParticleStatistics.GetParticleSystemCounts());
        // The chapter effect restarts every 3 s.
        Assert.False(psShow.IsAlive());
        EngineHost.Run(2);
        Assert.True(psShow.IsAlive());

        // The pulse state clears Hit; leaving a disappear state hides.
        animator.SetBool("Hit", true);
        animator.Play("GuangquanTiaodong");
        Assert.False(animator.GetBool("Hit"));
        animator.Play("N_DisAppear_tor");
        Assert.True(animator.gameObject.activeSelf);
        // The disappear state lasts 0.5 s, so the object is still active right after Play and is
        // hidden only once the state is left.
        EngineHost.Run(0.6f);
        Assert.False(animator.gameObject.activeSelf);

        Assert.False(visible.childs[0].activeSelf);
        // SetVisible has hidden its children by the time the build returns; passing true shows
        // them again.
        visible.SetLaserChildsVisible(true);
        Assert.True(visible.childs[0].activeSelf);

        // Battery b shows child level((b - 1) / 25).
        int[] arrCase = new int[] { 100, 3, 26, 1, 25, 0 };
        for (int c = 0; c < arrCase.Length; c += 2)
        {
            HVRController.m_Controller.SetBatteryLevel(arrCase[c]);
            EngineHost.Step();
            // GetComponentsInChildren returns only active objects by default, so Single proves the
            // other three level children are hidden.
            Assert.Same(battery.GetChild(arrCase[c + 1]), Assert.Single(battery.GetComponentsInChildren<Transform>(), t => t != battery));
        }

        // Each call, then the page shown, its title and buttons.
        Action[] arrCall = new Action[] { select.NextPage, select.NextPage, select.LastPage, select.LastPage };
        int[] arrPage = new int[] { 1, 2, 1, 0 };
        string[] arrTitle = new string[] { "第二章", "第三章", "第二章", "第一章" };
        // autoStart shows the first panel although every panel was created inactive.
        Assert.True(arrPanel[0].activeSelf);
        for (int i = 0; i < 4; i++)
        {
            arrCall[i]();
            Assert.Same(arrPanel[arrPage[i]], Assert.Single(arrPanel, go => go.activeSelf));
            Assert.Equal(arrTitle[i], select._textName.text);
            Assert.Equal(arrPage[i] > 0, select._goLastBtn.activeSelf);
            Assert.Equal(arrPage[i] < 2, select._goNextBtn.activeSelf);
        }

        // Another "Keeper" is destroyed; the first is kept.
        GameObject goKeeper = Find("Keeper");
        EngineHost.LoadScene("Test");
        EngineHost.Step();
        Assert.Same(goKeeper, Assert.Single(EngineHost.SceneRoots(), go => go.name == "Keeper"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
