/*
 * A pausing shop panel that supplies data to a scroll list of purchase packs and localizes its
 * titles each time it opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelIAPShopControl : MonoBehaviour, IScrollable {

    public Text TextTittle; 
    public Text TextRemoveAds; 

    void OnEnable()
    {
        RectTransform rt = GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        Time.timeScale = 0f;
        this.transform.localScale = Vector3.one;
        // Titles are read by key on each opening, in the current language.
        TextTittle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Text.TittleShop");
        TextRemoveAds.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Text.RemoveAds");
    }
        
    void Update () {
	}

    public void ButtonClose_OnClick()
    {   
        gameObject.Recycle();
        Time.timeScale = 1;
    }

    public int GetAmountItem() 
    {
        // The count is fixed, so ApplyItem casts indexes 0 to 8 to IAP values.
        return 9; 
    }

    public void ApplyItem(GameObject go, int type) 
    {
        IAP iap = (IAP) type;
        go.GetComponent<PackIAPControl>().SetType(iap);
        // Every pack is drawn at 92 percent of its normal size.
        go.transform.localScale = Vector3.one * 0.92f; 
    }
}
