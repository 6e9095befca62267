using UnityEngine;

public class TestVector : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Logs whether two Vector3 built from identical literals compare equal through Equals.
        Vector3 v = new Vector3(9,3,2.2321322f);
        Vector3 e = new Vector3(9, 3, 2.2321322f);
        Singleton<LogMgr>.Instance.Log(v.Equals(e));
    }

    // Update is called once per frame
    void Update()
    {

    }
}
