/*
 * Steers a vehicle along its own heading with stick-driven yaw and pitch, after a pre-start phase
 * in which the same stick and buttons move a camera instead. Start loads a stored path into the
 * LineRenderer. Update waits for the start button. After that, each frame it adjusts speed, shows
 * depth and speed, re-rolls the turn rates every three seconds, moves the body, and sets the
 * thruster and fins from how far the body turned since the last frame.
 */
using System.IO;
using UnityEngine;

public class PlanRobotPath : MonoBehaviour
{
    private DefineAction Agent_contr;
    private LineRenderer PlannedLine_render;
    /// <summary>
    /// Turn rates in degrees per second at full stick; both are drawn at random in Start and again
    /// every three seconds after the start.
    /// </summary>
    private float SetDesired_yawV_deg;
    private float SetDesired_pitchV_deg;
    private float Count_time_ReSetMot;
    public Transform Thruster;
    public TextMesh Message_mesh;
    public Transform Tran_camera;
    private Vector3 LastEuler;
    private bool StartGame_Flag;
    private float Max_Pitch = 45f;
    private float Speed = 6f;
    public Transform[] UB_trial = new Transform[2];
    public Transform[] LR_trial = new Transform[2];

    void Start()
    {
        Agent_contr = new DefineAction();
        Agent_contr.Enable();
        SetDesired_yawV_deg = Random.Range(30f, 90f);
        SetDesired_pitchV_deg = Random.Range(20f, 60f);
        LastEuler = transform.eulerAngles;
        PlannedLine_render = GetComponent<LineRenderer>();
        ReadDataFile();
    }

    void Update()
    {
        CheckStartGame_SetCamera();
        if (!StartGame_Flag)
        {
            return;
        }

        CheckSpeedSet();
        DispMessage();

        Count_time_ReSetMot += Time.deltaTime;
        if (Count_time_ReSetMot > 3f)
        {
            Count_time_ReSetMot = 0f;
            SetDesired_yawV_deg = Random.Range(30f, 90f);
            SetDesired_pitchV_deg = Random.Range(20f, 60f);
        }

        ControlAgentMotion();

        // The step is per frame and is not scaled by time: at the starting Speed of 6 it is -30 *
        // 6 / 18 = -10 degrees each frame.
        Thruster.Rotate(0f, 0f, -30f * Speed / 18f, Space.Self);

        Vector3 currentEuler = transform.eulerAngles;
        // Wrapping keeps a crossing of 0/360 small: going from 359 to 1 gives 1 - 359 = -358,
        // which wraps to 2 and is scaled to 1.6.
        float yawDelta = WrapAngle(currentEuler.y - LastEuler.y) * 0.8f;
        float pitchDelta = WrapAngle(currentEuler.x - LastEuler.x) * 0.8f;
        LastEuler = currentEuler;

        float yawAmount = Mathf.Min(1f, Mathf.Abs(yawDelta));
        float pitchAmount = Mathf.Min(1f, Mathf.Abs(pitchDelta));

        // The magnitude is capped at 1, so the fins swing at most 45 degrees from rest. With no
        // turn the rudder sits at -90, and a delta of 1.6 gives -1 * 45 - 90 = -135.
        float rudderYaw = (yawDelta <= 0f ? yawAmount : -yawAmount) * 45f - 90f;
        UB_trial[0].localEulerAngles = new Vector3(0f, rudderYaw, 0f);
        UB_trial[1].localEulerAngles = new Vector3(0f, rudderYaw, 180f);

        float finPitch = (pitchDelta <= 0f ? pitchAmount : -pitchAmount) * 45f;
        LR_trial[0].localEulerAngles = new Vector3(finPitch, 270f, 90f);
        LR_trial[1].localEulerAngles = new Vector3(finPitch, 270f, 270f);
    }

    private static float WrapAngle(float angle)
    {
        if (angle >= 180f)
        {
            angle -= 360f;
        }
        else if (angle <= -180f)
        {
            angle += 360f;
        }
        return angle;
    }

    private void CheckStartGame_SetCamera()
    {
        if (StartGame_Flag)
        {
            return;
        }

        Vector2 input = Agent_contr.ControlAgent.MotCont.ReadValue<Vector2>();
        if (0f != input[0])
        {
            // Rotates the camera's local position about the vertical axis by one degree per frame
            // at full stick, and turns its heading by the same yaw, so its bearing toward the
            // parent's origin is kept.
            float orbitAngle = 1f * input[0];
            float radians = orbitAngle * Mathf.Deg2Rad;
            Vector3 oldPos = Tran_camera.localPosition;
            Vector3 newPos = oldPos;
            newPos.x = -oldPos.z * Mathf.Sin(radians) + oldPos.x * Mathf.Cos(radians);
            newPos.z = oldPos.z * Mathf.Cos(radians) + oldPos.x * Mathf.Sin(radians);
            Tran_camera.localPosition = newPos;
            Tran_camera.Rotate(0f, -orbitAngle, 0f, Space.World);
        }
        if (0f != input[1])
        {
            float tilt = 0.5f * input[1];
            Tran_camera.Rotate(tilt, 0f, 0f);
        }

        // Before the start the speed buttons move the camera height by 0.01 per frame. The start
        // flag is never cleared, so after the start CheckSpeedSet reads these buttons as speed
        // changes for good.
        bool raise = Agent_contr.ControlAgent.SpeedAdd.IsPressed();
        bool lower = Agent_contr.ControlAgent.SpeedReduce.IsPressed();
        if (raise)
        {
            Vector3 pos = Tran_camera.localPosition;
            pos.y += 0.01f;
            Tran_camera.localPosition = pos;
        }
        else if (lower)
        {
            Vector3 pos = Tran_camera.localPosition;
            pos.y -= 0.01f;
            Tran_camera.localPosition = pos;
        }

        if (Agent_contr.ControlAgent.StartGame.IsPressed())
        {
            StartGame_Flag = true;
        }
    }

    private void DispMessage()
    {
        string depthText = transform.position.y.ToString("F2");
        string speedText = Speed.ToString("F2");
        Message_mesh.text = "Depth: " + depthText + "    V: " + speedText;
    }

    private void CheckSpeedSet()
    {
        if (Agent_contr.ControlAgent.SpeedAdd.IsPressed())
        {
            // The limit is checked before the step, so Speed can end one 0.1 step past 20 or below
            // 2.
            if (Speed <= 20f)
            {
                Speed += 0.1f;
            }
        }
        else if (Agent_contr.ControlAgent.SpeedReduce.IsPressed())
        {
            if (Speed >= 2f)
            {
                Speed -= 0.1f;
            }
        }
    }

    private void ReadDataFile()
    {
        FileStream stream = new FileStream("I:\\Unity3D_project\\Illustrate1218_AUVControl\\DataRun\\PathData_2117.bin", FileMode.Open, FileAccess.Read);
        int length = (int)stream.Length;
        BinaryReader reader = new BinaryReader(stream);
        byte[] data = reader.ReadBytes(length);
        reader.Close();

        // Reads a fixed 133 points of six bytes each, 798 bytes in all. Each coordinate is an
        // unsigned 16-bit little-endian count of hundredths, the layout RemoteAgent.SavePosition
        // writes.
        int pointCount = 133;
        PlannedLine_render.positionCount = pointCount;
        Vector3[] points = new Vector3[pointCount];
        int offset = 0;
        for (int n = 0; n < pointCount; n++)
        {
            int value = data[offset + 1] << 8 | data[offset];
            offset += 2;
            points[n].x = value / 100f;

            value = data[offset + 1] << 8 | data[offset];
            offset += 2;
            // Undoes the 100 offset added when saving: a stored 5000 reads back as 50 - 100 = -50.
            points[n].y = value / 100f - 100f;

            value = data[offset + 1] << 8 | data[offset];
            offset += 2;
            points[n].z = value / 100f;
        }
        PlannedLine_render.SetPositions(points);
    }

    private void ControlAgentMotion()
    {
        Vector3 euler = transform.eulerAngles;
        transform.Translate(0f, 0f, Speed * Time.deltaTime, Space.Self);

        Vector2 input = Agent_contr.ControlAgent.MotCont.ReadValue<Vector2>();
        // The vertical axis is flipped, so only a flipped value of exactly 1 takes the
        // increasing-x branch. Any other nonzero value, including a partial stick, takes the
        // decreasing branches.
        input.y = -input.y;

        float newYaw = euler.y + input.x * SetDesired_yawV_deg * Time.deltaTime;
        float pitchStep;
        // With no vertical input, a pitch within 3 degrees of level snaps to zero, and a larger
        // one eases back toward zero at the current pitch rate.
        if (0f == input.y)
        {
            if (Mathf.Abs(euler.x) <= 3f || Mathf.Abs(360f - euler.x) <= 3f)
            {
                pitchStep = -euler.x;
            }
            else if (euler.x < 180f)
            {
                pitchStep = -SetDesired_pitchV_deg * Time.deltaTime;
            }
            else
            {
                pitchStep = SetDesired_pitchV_deg * Time.deltaTime;
            }
        }
        else if (1f == input.y)
        {
            // Euler x below 180 is treated as positive pitch; growth stops once it reaches
            // Max_Pitch, so it can pass the limit by at most one frame's step. Roll is always
            // forced to zero below.
            pitchStep = euler.x >= Max_Pitch && euler.x < 180f ? 0f : SetDesired_pitchV_deg * Time.deltaTime;
        }
        else if (euler.x <= 360f - Max_Pitch && euler.x > 180f)
        {
            pitchStep = 0f;
        }
        else
        {
            pitchStep = -SetDesired_pitchV_deg * Time.deltaTime;
        }

        transform.rotation = Quaternion.Euler(new Vector3(pitchStep + euler.x, newYaw, 0f));
    }
}
