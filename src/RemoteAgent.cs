/*
 * Records a path while the vehicle is steered by the same stick scheme as PlanRobotPath, with
 * faster random turn rates, a higher speed and a 60 degree pitch limit. Start creates the output
 * file and writes the starting position. Each Update saves a new point once the body is at least 4
 * units from the last saved one. OnDestroy logs the point count and closes the file.
 */
using System.IO;
using UnityEngine;

public class RemoteAgent : MonoBehaviour
{
    private DefineAction Agent_contr;
    private float SetDesired_yawV_deg;
    private float SetDesired_pitchV_deg;
    private float Count_time_ReSetMot;
    private Vector3 Current_post;
    private FileStream Saved_pathFile;
    private int Count_setPoint;
    private float Maximum_XZ = 1000f;
    /// <summary>
    /// Min_depth and Max_depth are not used.
    /// </summary>
    private float Min_depth = -10f;
    private float Max_depth = -90f;
    private float Max_Pitch = 60f;
    private float Speed = 10f;

    void Start()
    {
        Agent_contr = new DefineAction();
        Agent_contr.Enable();
        Current_post = transform.position;
        Saved_pathFile = File.Create("I:\\Unity3D_project\\Illustrate1218_AUVControl\\DataRun\\PathData.bin");
        SavePosition(Current_post);
        SetDesired_yawV_deg = Random.Range(30f, 120f);
        SetDesired_pitchV_deg = Random.Range(20f, 90f);
    }

    void Update()
    {
        Count_time_ReSetMot += Time.deltaTime;
        if (Count_time_ReSetMot > 3f)
        {
            Count_time_ReSetMot = 0f;
            SetDesired_yawV_deg = Random.Range(30f, 120f);
            SetDesired_pitchV_deg = Random.Range(20f, 90f);
        }

        Vector3 position = transform.position;
        // Distance is measured from the last saved point, not the last frame, so slow movement
        // still adds a point once it totals 4 units.
        if (Vector3.Magnitude(position - Current_post) >= 4f)
        {
            Current_post = position;
            SavePosition(Current_post);
        }

        ControlAgentMotion();
    }

    private void ControlAgentMotion()
    {
        Vector3 euler = transform.eulerAngles;
        transform.Translate(0f, 0f, Speed * Time.deltaTime, Space.Self);

        Vector2 input = Agent_contr.ControlAgent.MotCont.ReadValue<Vector2>();
        input.y = -input.y;

        float newYaw = euler.y + input.x * SetDesired_yawV_deg * Time.deltaTime;
        float pitchStep;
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

    void OnDestroy()
    {
        Debug.Log("Num points: " + Count_setPoint.ToString());
        // Relies on Start having created the file.
        Saved_pathFile.Close();
    }

    private void SavePosition(Vector3 savedPost)
    {
        byte[] buffer = new byte[6];

        // The cast truncates toward zero and only the low 16 bits are kept, little-endian; a value
        // reads back as written only from 0 to 655.35 after the offset.
        int value = (int)(savedPost.x * 100f);
        buffer[0] = (byte)(value & 255);
        buffer[1] = (byte)(value >> 8 & 255);

        // Adding 100 lets depths down to -100 be stored: y = -50.237 gives 4976, which reads back
        // as -50.24.
        value = (int)((savedPost.y + 100f) * 100f);
        buffer[2] = (byte)(value & 255);
        buffer[3] = (byte)(value >> 8 & 255);

        value = (int)(savedPost.z * 100f);
        buffer[4] = (byte)(value & 255);
        buffer[5] = (byte)(value >> 8 & 255);

        Saved_pathFile.Write(buffer, 0, buffer.Length);
        Count_setPoint++;
    }
}
