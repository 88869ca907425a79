using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Does the engine's part for one script: builds its objects, holds the typed keys for the typed number
/// of frames, prints what the scene shows after each line and destroys the scene when input ends.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        GameObject robot = Build(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Play(line);
            if (args[0] != "test_rotationSelf")
            {
                Console.WriteLine(Status(robot));
            }
        }
        PlayerLoop.DestroyAll();
    }

    /// <summary>
    /// Builds the objects of PlanRobotPath, RemoteAgent or test_rotationSelf and returns the one that
    /// holds the script.
    /// </summary>
    public static GameObject Build(string script)
    {
        GameObject robot = new GameObject();
        if (script == "PlanRobotPath")
        {
            robot.AddComponent<LineRenderer>();
            PlanRobotPath plan = robot.AddComponent<PlanRobotPath>();
            plan.Thruster = new GameObject().transform;
            for (int n = 0; n < 2; n++)
            {
                plan.UB_trial[n] = new GameObject().transform;
                plan.LR_trial[n] = new GameObject().transform;
            }
            plan.Tran_camera = new GameObject().transform;
            plan.Tran_camera.localPosition = new Vector3(0f, 1f, -5f);
            plan.Message_mesh = new GameObject().AddComponent<TextMesh>();
        }
        else if (script == "RemoteAgent")
        {
            // Recorded x and z must stay within 0 to 655, and y within -100 to 555.
            robot.transform.position = new Vector3(300f, -50f, 20f);
            robot.AddComponent<RemoteAgent>();
        }
        else
        {
            robot.AddComponent<test_rotationSelf>();
        }
        return robot;
    }

    /// <summary>
    /// Plays a typed line "&lt;frames&gt; [keys...]": holds those keys for that many frames.
    /// </summary>
    public static void Play(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Keyboard.held.UnionWith(words[1..]);
        PlayerLoop.Play(int.Parse(words[0]));
        Keyboard.held.Clear();
    }

    public static string Status(GameObject robot)
    {
        string status = "robot " + robot.transform.position + " " + robot.transform.eulerAngles;
        PlanRobotPath plan = robot.GetComponent<PlanRobotPath>();
        if (plan != null)
        {
            status += " | " + plan.Message_mesh.text + " | camera " + plan.Tran_camera.localPosition + " " + plan.Tran_camera.eulerAngles
                + " | thruster " + plan.Thruster.localEulerAngles + " rudder " + plan.UB_trial[0].localEulerAngles
                + " fin " + plan.LR_trial[0].localEulerAngles + " | line " + robot.GetComponent<LineRenderer>().positionCount;
        }
        return status;
    }
}
