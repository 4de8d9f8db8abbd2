using UnityEngine;

public class PanelPauseControl : MonoBehaviour
{
    void Start()
    {
        RectTransform rt = GetComponent<RectTransform>();
        Vector2 offsetmin = Vector3.zero;
        GetComponent<RectTransform>().offsetMax = offsetmin;
        rt.offsetMin = offsetmin;
    }

    /// <summary>
    /// Pauses on every opening, since the panel is reused from the pool.
    /// </summary>
    void OnEnable()
    {
        Time.timeScale = 0f;
        SoundManager.Instance.Pause();
    }

    public void ButtonClose_OnClick()
    {
        gameObject.Recycle();
        Time.timeScale = 1;
        SoundManager.Instance.UnPause();
    }
}
