using UnityEngine;

public class test_rotationSelf : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Sweeps fin pitch between -135 and 45 degrees, over a period of about 63 seconds.
        float wave = Mathf.Sin(0.1f * Time.time);
        float finPitch = -45f + 90f * wave;
        Vector3 angles;
        angles.x = finPitch;
        angles.y = 270f;
        angles.z = 90f;
        transform.localEulerAngles = angles;
        // Logs the angles Unity reports back, which may differ from the set angles after normalisation.
        Debug.Log(transform.localEulerAngles);
    }
}
