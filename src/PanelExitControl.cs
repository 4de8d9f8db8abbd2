/*
 * A pausing exit prompt that also supplies data to a scroll list of promoted games. The list asks
 * it for the item count, then has it fill each spawned item by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelExitControl : MonoBehaviour, IScrollable {
    public Image image; 

    void OnEnable()
    {
        Time.timeScale = 0f;
        RectTransform rt = GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
    }

    public void ButtonExit_OnClick()
    {   
        Util.Quit();
        Time.timeScale = 1;
    }

    public void ButtonCancle_OnClick()
    {   
        gameObject.Recycle();
        Time.timeScale = 1;
    }



    #region  callback function of scroll rect 
    public int GetAmountItem() 
    {   
        return PromotionGame.ListUrlStoreGamePromotion.Count;
    }

    public void ApplyItem(GameObject go, int type) 
    {
        // Both lists are bounds-checked, so if they differ in length, an index past the shorter
        // one leaves the item unchanged.
        if(type < PromotionGame.ListUrlStoreGamePromotion.Count && type < PromotionGame.ListSpriteGamePromotion.Count)
        {
            go.GetComponent<PromotionGame>().urlStore = PromotionGame.ListUrlStoreGamePromotion[type];
            go.GetComponent<PromotionGame>().image.sprite = PromotionGame.ListSpriteGamePromotion[type];
        }
    }

    #endregion
}
