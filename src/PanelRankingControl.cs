using UnityEngine;
using UnityEngine.UI;

public class PanelRankingControl : MonoBehaviourSingleton<PanelRankingControl>
{
    public Text TextRank;

    /// <summary>
    /// Asks the portal each time the panel opens; the answer comes back through FetchRank.
    /// </summary>
    void OnEnable()
    {
        TextRank.text = string.Empty;
        StartCoroutine(OnlineController.Instance.GetRank());
    }

    public void FetchRank(string rank)
    {
        TextRank.text = rank;
    }

    public void ButtonClose_OnClick()
    {
        gameObject.Recycle();
    }
}
