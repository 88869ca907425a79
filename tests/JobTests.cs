/*
 * Drives PlanRobotPath, RemoteAgent and test_rotationSelf through the example's Build and Play,
 * then checks positions, angles, the message text, the drawn line and the recording file. xUnit
 * makes one instance per test, so the constructor moves the working directory into a fresh
 * temporary folder, and Dispose destroys the scene, returns to the saved directory and deletes the
 * folder. Time.time is static and never reset, so each test starts at whatever time earlier tests
 * left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each job played through the example's scenes, in a temporary directory, as the scripts write to the
/// working directory.
/// </summary>
public class JobTests : IDisposable
{
    /// <summary>
    /// Where backslash is not a path separator, this whole string is one file name inside the
    /// working directory, so the file lands in the temporary folder.
    /// </summary>
    private const string Recording = "I:\\Unity3D_project\\Illustrate1218_AUVControl\\DataRun\\PathData.bin";
    private readonly string home = Directory.GetCurrentDirectory();
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public JobTests() => Directory.SetCurrentDirectory(folder);

    public void Dispose()
    {
        PlayerLoop.DestroyAll();
        Directory.SetCurrentDirectory(home);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void CameraIsSetUpBeforeSpaceAndNothingElseMoves()
    {
        PlanRobotPath plan = Program.Build("PlanRobotPath").GetComponent<PlanRobotPath>();
        // Before Space, these frames move and turn the camera but leave the robot at the origin
        // and write no message.
        Program.Play("10 d e q");
        Program.Play("5 q");
        Program.Play("10 w");
        Assert.Equal("(0.87, 1.05, -4.92)", plan.Tran_camera.localPosition.ToString());
        Assert.Equal("(5.00, 350.00, 0.00)", plan.Tran_camera.eulerAngles.ToString());
        Assert.Equal("(0.00, 0.00, 0.00)", plan.transform.position.ToString());
        Assert.Null(plan.Message_mesh.text);

        // After Space the camera keeps the pose set before it, while the robot moves forward along
        // z.
        Program.Play("1 space");
        Program.Play("10 a e");
        Assert.Equal("(0.87, 1.05, -4.92)", plan.Tran_camera.localPosition.ToString());
        Assert.True(plan.transform.position.z > 1f);
    }

    // No recording is there, so ReadDataFile fails in Start and the robot must steer all the same.
    [Fact]
    public void RobotIsPilotedAfterSpace()
    {
        PlanRobotPath plan = StartPlan();
        Transform robot = plan.transform;
        // The one frame of StartPlan plus these 50 make 51; at the speed of 6 shown in the message
        // and the stub's 0.02 s a frame, 51 × 6 × 0.02 = 6.12.
        Program.Play("50");
        Assert.Equal("(0.00, 0.00, 6.12)", robot.position.ToString());
        Program.Play("10 d");
        Assert.InRange(robot.eulerAngles.y, 5f, 19f);
        AssertPitchHeldAndLevelled(robot, 45f, 1.2f);
        Program.Play("200 e");
        Assert.EndsWith("V: 20.00", plan.Message_mesh.text);
        Program.Play("300 q");
        Assert.EndsWith("V: 1.90", plan.Message_mesh.text);
    }

    [Fact]
    public void InstrumentsFollowTheRobot()
    {
        PlanRobotPath plan = StartPlan();
        Assert.Equal("Depth: 0.00    V: 6.00", plan.Message_mesh.text);
        Assert.Equal("(0.00, 0.00, 350.00)", plan.Thruster.localEulerAngles.ToString());
        Assert.Equal("(0.00, 270.00, 0.00)", plan.UB_trial[0].localEulerAngles.ToString());
        Program.Play("5 d s");
        Assert.InRange(plan.UB_trial[0].localEulerAngles.y, 225f, 248.5f);
        Assert.InRange(plan.LR_trial[0].localEulerAngles.x, 316.5f, 345.7f);
        Assert.StartsWith("Depth: -", plan.Message_mesh.text);
    }

    [Fact]
    public void PlannedPathIsReadFromACopiedRecording()
    {
        // Recorded coordinates are kept in hundredths, as the bytes checked in
        // RemoteAgentRecordsAPointEach4Units show, so each axis can be off by up to 0.01 and a
        // point by up to √3 × 0.01 ≈ 0.0173, within the 0.018 allowed.
        List<Vector3> recorded = Record(2700);
        PlayerLoop.DestroyAll();
        // PlanRobotPath reads the copy under the _2117 name in Start, so one frame is enough to
        // draw the path.
        File.Copy(Recording, Recording.Replace("PathData", "PathData_2117"));
        LineRenderer line = Program.Build("PlanRobotPath").GetComponent<LineRenderer>();
        Program.Play("1");
        Assert.Equal(133, line.positionCount);
        for (int n = 0; n < 133; n++)
        {
            Assert.True(Vector3.Magnitude(line.GetPosition(n) - recorded[n]) < 0.018f);
        }
    }

    [Fact]
    public void RemoteAgentIsPilotedWithinItsPitch()
    {
        Transform robot = Program.Build("RemoteAgent").transform;
        Program.Play("10");
        Assert.Equal("(300.00, -50.00, 22.00)", robot.position.ToString());
        Program.Play("10 a");
        Assert.InRange(robot.eulerAngles.y, 335f, 354.5f);
        AssertPitchHeldAndLevelled(robot, 60f, 1.8f);
    }

    [Fact]
    public void RemoteAgentRecordsAPointEach4Units()
    {
        // Standard output is captured so that the line RemoteAgent prints through Debug.Log can be
        // compared; it is restored before the asserts.
        TextWriter output = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        // Writing 6000 zero bytes first lets the length check below show that the file is replaced
        // with exactly 6 bytes per point, not written over in place.
        File.WriteAllBytes(Recording, new byte[6000]);
        List<Vector3> recorded = Record(100);
        PlayerLoop.DestroyAll();
        Console.SetOut(output);
        Assert.Equal("Num points: " + recorded.Count, log.ToString().Trim());
        byte[] data = File.ReadAllBytes(Recording);
        Assert.Equal(6 * recorded.Count, data.Length);
        // The start point (300, -50, 20) as 30000, 5000 and 2000.
        Assert.Equal(new byte[] { 0x30, 0x75, 0x88, 0x13, 0xD0, 0x07 }, data[..6]);
    }

    [Fact]
    public void FinSweepIsReadBackAsTheEngineReportsIt()
    {
        Transform fin = Program.Build("test_rotationSelf").transform;
        // Single frames are played until the sine passes 0.9. Play advances Time.time before
        // Update, so the time read afterwards is the one the fin's last Update used.
        do
        {
            Program.Play("1");
        }
        while (Mathf.Sin(0.1f * Time.time) < 0.9f);
        float pitch = -45f + 90f * Mathf.Sin(0.1f * Time.time);
        Assert.True(Vector3.Magnitude(fin.localEulerAngles - new Vector3(pitch, 270f, 90f)) < 0.01f);
        do
        {
            Program.Play("1");
        }
        while (Mathf.Sin(0.1f * Time.time) > -0.9f);
        // Past -90 the engine reads the fin back turned over: x = 180 - pitch, y and z turned by 180.
        pitch = -45f + 90f * Mathf.Sin(0.1f * Time.time);
        Assert.True(Vector3.Magnitude(fin.localEulerAngles - new Vector3(180f - pitch, 90f, 270f)) < 0.01f);
    }

    /// <summary>
    /// S dives and W climbs to within one step of maxPitch; released, the pitch levels to exactly 0; S
    /// turns a climb back at once.
    /// </summary>
    private static void AssertPitchHeldAndLevelled(Transform robot, float maxPitch, float maxStep)
    {
        Program.Play("300 s");
        // A dive reads as a positive x, so with maxPitch 45 and maxStep 1.2 it must lie in [45,
        // 46.2].
        Assert.InRange(robot.eulerAngles.x, maxPitch, maxPitch + maxStep);
        Program.Play("300");
        Assert.Equal(0f, robot.eulerAngles.x);
        Program.Play("300 w");
        // A climb reads as 360 minus the pitch: for 45 and 1.2 that is [313.8, 315.01], the extra
        // 0.01 allowing for float rounding.
        Assert.InRange(robot.eulerAngles.x, 360f - maxPitch - maxStep, 360.01f - maxPitch);
        Program.Play("10 s");
        // Above 360.01 - maxPitch means the climb is already less steep after ten frames of S.
        Assert.True(robot.eulerAngles.x > 360.01f - maxPitch);
    }

    /// <summary>
    /// The single frame runs Start and then the first Update with Space held.
    /// </summary>
    private static PlanRobotPath StartPlan()
    {
        PlanRobotPath plan = Program.Build("PlanRobotPath").GetComponent<PlanRobotPath>();
        Program.Play("1 space");
        return plan;
    }

    /// <summary>
    /// Plays RemoteAgent straight ahead and returns the points it should record: the start, then each
    /// position at least 4 units from the last, as Update sees it before it moves.
    /// </summary>
    private static List<Vector3> Record(int frames)
    {
        Transform robot = Program.Build("RemoteAgent").transform;
        List<Vector3> points = new List<Vector3> { robot.position };
        for (int n = 0; n < frames; n++)
        {
            // The check comes before Play, so each point is the position at the start of a frame.
            if (Vector3.Magnitude(robot.position - points[^1]) >= 4f)
            {
                points.Add(robot.position);
            }
            Program.Play("1");
        }
        return points;
    }
}
