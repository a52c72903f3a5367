/*
 * Forwards a UI call to the SDK manager singleton to show the policy screen.
 */
using UnityEngine;

public class ShowPolicy : MonoBehaviour {

    public void Show() {
        LEGOSDKManager.Instance.ShowPolicy();
    }
}
