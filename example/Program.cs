// The example host: plays Unity's part for the game's scripts (scenes, frames, input) and no more.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameLogic.UI.UIInput;
using HVRCORE;

/// <summary>
/// The host loop: it registers the scenes, loads the first one, reads a timed command script from
/// standard input, and advances engine frames until each command's time comes, then runs that
/// command.
/// </summary>
public static class Program
{
    /// <summary>
    /// Arguments are read left to right; the value after "--server" replaces the server base, and
    /// any other argument becomes the scene name, so the last such argument wins. For example, args
    /// {"Demo2Scene_UI"} start on the menu and use the default server.
    /// </summary>
    public static int Main(string[] args)
    {
        string strScene = "Loading";
        string strServer = "http://127.0.0.1:8080";
        for (int i = 0; i < args.Length; i++)
        {
            // If "--server" is the last argument, there is no value after it, so the else branch
            // takes it as a scene name.
            if (args[i] == "--server" && i + 1 < args.Length)
            {
                strServer = args[++i];
            }
            else
            {
                strScene = args[i];
            }
        }
        // Registration has to come before LoadScene, because loading looks up the builder
        // registered under the scene name.
        Scenes.Register(strServer);
        EngineHost.LoadScene(strScene);

        List<string> lstLine = new List<string>();
        string strLine;
        // All of standard input is read before any frame runs, so the script is fixed before the
        // first step; blank lines and lines starting with '#' are dropped.
        while ((strLine = Console.In.ReadLine()) != null)
        {
            if (strLine.Trim() != string.Empty && !strLine.TrimStart().StartsWith("#"))
            {
                lstLine.Add(strLine.Trim());
            }
        }
        // An empty script still prints one snapshot, at time 10.
        if (lstLine.Count == 0)
        {
            lstLine.Add("10 show");
        }
        foreach (string line in lstLine)
        {
            // Each line has the form "<time> <command> [args]". The time is an absolute Time.time,
            // not a delay, and every line needs a command word after it.
            string[] arrPart = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            float fTime = float.Parse(arrPart[0], CultureInfo.InvariantCulture);
            // The tolerance stops a time that has built up a hair short of the target from costing
            // an extra frame. A line whose time has already passed runs at once without stepping,
            // so several lines with the same time run between the same two frames.
            while (Time.time < fTime - 0.0001f && !EngineHost.QuitRequested)
            {
                EngineHost.Step();
            }
            // Once the scripts request quit, no further lines run, and the closing message says
            // so.
            if (EngineHost.QuitRequested)
            {
                break;
            }
            Command(arrPart);
        }
        Console.WriteLine(EngineHost.QuitRequested ? "[" + Time.time.ToString("0.00") + "] Application quit" : "[" + Time.time.ToString("0.00") + "] End of input");
        return 0;
    }

    public static void Command(string[] arrPart)
    {
        switch (arrPart[1])
        {
            case "button":
                // Enum.Parse is case-sensitive here, so the word must match a ButtonType member
                // exactly; an unknown name throws.
                HVRController.m_Controller.PressButton((ButtonType)Enum.Parse(typeof(ButtonType), arrPart[2]));
                break;
            case "touch":
                // Coordinates are parsed with the invariant culture, so "0.5" is read the same way
                // whatever the machine's locale.
                HVRController.m_Controller.TouchDown(new Vector2(Number(arrPart[2]), Number(arrPart[3])));
                break;
            case "move":
                HVRController.m_Controller.TouchMove(new Vector2(Number(arrPart[2]), Number(arrPart[3])));
                break;
            case "release":
                HVRController.m_Controller.TouchUp();
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arrPart[2]));
                break;
            case "aim":
                // The remaining words are joined with single spaces, so a name containing a space
                // still works: "3 aim Main Camera" aims at "Main Camera". Runs of spaces or tabs
                // inside a name come back as one space.
                Aim(string.Join(" ", arrPart, 2, arrPart.Length - 2));
                break;
            case "pause":
                EngineHost.SendApplicationPause(true);
                break;
            case "resume":
                EngineHost.SendApplicationPause(false);
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("Unknown command: " + arrPart[1]);
                break;
        }
    }

    static float Number(string str)
    {
        return float.Parse(str, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Turns the controller laser toward the named active object.
    /// </summary>
    public static bool Aim(string strName)
    {
        // Aiming needs both a target and an SCR_InputMgr. The Loading scene creates no
        // SCR_InputMgr, so aim reports failure there.
        GameObject go = Find(strName);
        if (go == null || SCR_InputMgr.ms_instance == null)
        {
            Console.WriteLine("Nothing to aim at: " + strName);
            return false;
        }
        BoxCollider box = go.GetComponent<BoxCollider>();
        // The collider centre is added without the object's rotation or scale, so the target is
        // the box centre only for objects that are neither rotated nor scaled.
        Vector3 vecTarget = box != null ? go.transform.position + box.center : go.transform.position;
        Transform laser = SCR_InputMgr.ms_instance.controllerLaser;
        // The laser is pointed from its own position at the target. For a laser at (0,-0.5,0) and
        // a target at (0,0,10), its forward becomes (0,0.5,10), normalised.
        laser.forward = vecTarget - laser.position;
        return true;
    }

    /// <summary>
    /// First object active in the hierarchy with that name.
    /// </summary>
    public static GameObject Find(string strName)
    {
        // Roots are searched in order and each tree in hierarchy order; the first name match wins,
        // so later objects with the same name are never found.
        foreach (GameObject root in EngineHost.SceneRoots())
        {
            foreach (Transform item in root.GetComponentsInChildren<Transform>())
            {
                if (item.name == strName)
                {
                    return item.gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The active scene and every active object's path, with its text or sprite.
    /// </summary>
    public static string Show()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // The header shows the time to two decimals, for example "[10.00] Scene Loading".
        sb.AppendLine("[" + Time.time.ToString("0.00") + "] Scene " + SceneManager.GetActiveScene().name);
        foreach (GameObject root in EngineHost.SceneRoots())
        {
            // The active check is made per object (activeSelf), and an inactive object's whole
            // subtree is skipped with it.
            if (root.activeSelf)
            {
                ShowObject(root.transform, string.Empty, sb);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Prints one line per object, indented two spaces, with its path from the root, such as
    /// "/CameraRig/ScoreWnd/Row0/name". A Text is shown first, then an Image sprite, then a
    /// SpriteRenderer sprite. An empty Text still prints as "".
    /// </summary>
    static void ShowObject(Transform trans, string strParent, System.Text.StringBuilder sb)
    {
        string strPath = strParent + "/" + trans.name;
        string strInfo = string.Empty;
        Text text = trans.GetComponent<Text>();
        Image image = trans.GetComponent<Image>();
        SpriteRenderer sprite = trans.GetComponent<SpriteRenderer>();
        if (text != null)
        {
            strInfo = " \"" + text.text + "\"";
        }
        else if (image != null && image.sprite != null)
        {
            strInfo = " [" + image.sprite.name + "]";
        }
        else if (sprite != null && sprite.sprite != null)
        {
            strInfo = " [" + sprite.sprite.name + "]";
        }
        sb.AppendLine("  " + strPath + strInfo);
        for (int i = 0; i < trans.childCount; i++)
        {
            if (trans.GetChild(i).gameObject.activeSelf)
            {
                ShowObject(trans.GetChild(i), strPath, sb);
            }
        }
    }
}
