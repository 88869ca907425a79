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
        float UU = Mathf.Sin(0.1f * Time.time);
        float VV = -45f + 90f * UU;
        Vector3 GG;
        GG.x = VV;
        GG.y = 270f;
        GG.z = 90f;
        transform.localEulerAngles = GG;
        // Logs the angles Unity reports back, which may differ from GG after normalisation.
        Debug.Log(transform.localEulerAngles);
    }
}
