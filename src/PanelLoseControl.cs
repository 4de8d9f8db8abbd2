/*
 * The lose screen fills the screen, pauses the game and plays the lose sound on its first start.
 * Enabling it shows a forced ad, and the replay trigger restores normal time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PanelLoseControl : MonoBehaviour {

	void Start () {
        RectTransform rt = GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
		Time.timeScale = 0f;


		SoundManager.Instance.Play (Refap.SFX_LOSE);
	}

    void OnEnable() {
        AdsManager.ShowForceAds();
    }
    void OnDisable() {
        AdsManager.HideBanner();
    }

    public void TriggerLoadSceneGameplay()
    {
        HudControl.Instance.TriggerLoadSceneGameplay();
        Time.timeScale = 1f;
        AdsManager.HideBanner();
    }
}
