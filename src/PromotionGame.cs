using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item of the exit panel's list: another game's icon that opens its store page. The lists are
/// filled once per run by OnlineController.GetInfo.
/// </summary>
public class PromotionGame : MonoBehaviour
{
    public static List<string> ListUrlStoreGamePromotion = new List<string>();
    public static List<Sprite> ListSpriteGamePromotion = new List<Sprite>();

    public string urlStore;
    public Image image;

    public void ButtonPromotion_OnClick()
    {
        Application.OpenURL(urlStore);
    }
}
