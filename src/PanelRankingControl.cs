using UnityEngine;
using UnityEngine.UI;

public class PanelRankingControl : MonoBehaviourSingleton<PanelRankingControl>
{
    public Text TextRank;

    void Start()
    {
        RectTransform rt = GetComponent<RectTransform>();
        Vector2 offsetmin = Vector3.zero;
        GetComponent<RectTransform>().offsetMax = offsetmin;
        rt.offsetMin = offsetmin;
    }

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
