/*
 * The loading screen shown while a match or the tutorial loads.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

    public static Loading instance;

    public GameObject panel;

    void Awake() {
        instance = this;
    }

    public void Show() {
        panel.SetActive(true);
    }

    public void Hide() {
        panel.SetActive(false);
    }
}
