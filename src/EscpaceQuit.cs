/*
 * Routes an Escape press either to the events of active registered panels or to the CytarenSdk
 * quit call. Each frame it scans the registered panels, and any active one has its event invoked;
 * if none is active, the SDK quit call runs instead. isShow then blocks further presses until
 * Chang_isShow clears it half a second later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EscpaceQuit : MonoBehaviour
{


    public static EscpaceQuit Instace;
    [HideInInspector]
    public List<GameObject> Method_Panl = new List<GameObject>();
    void Awake()
    {
        Instace = this;
    }
    bool isShow;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && isShow == false)
        {
            if (Method_Panl.Count >= 1)
            {
                // Every active panel fires on one press, not only the first.
                foreach (var item in Method_Panl)
                {
                    if (item.activeSelf)
                    {
                        isShow = true;
                        item.GetComponent<AddPanlToEscpaceQuit>().ExecuteAction.Invoke();
                        Invoke("Chang_isShow", 0.5f);
                    }
                }
                if (isShow) return;

            }
            isShow = true;
            CytarenSdk.Instance.OnQuitGame();
           
            Debug.Log(string.Format("<color=green>{0}</color>", "CytarenSdk退出游戏"));
            Invoke("Chang_isShow", 0.5f);
        }
    }

    private void Chang_isShow()
    {
        isShow = false;
    }

}
