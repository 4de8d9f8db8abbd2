/*
 * On Escape (the Android back key), shows an interstitial ad and then fires every click handler on
 * this object's Button.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AndroidBackButton : MonoBehaviour
{
    private Button button;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AdsManager.ShowInterstitialAd();
            button.onClick.Invoke();
        }
    }

}
