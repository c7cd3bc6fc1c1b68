/*
 * Singleton holding a test panel reference; both log methods ignore their input.
 */
using UnityEngine;

public class TestManager : Singleton<TestManager> {

    public GameObject testPanel;

    public void showLog(string str)
    {
        
    }
    public void showNetLog(string str)
    {

    }
}
