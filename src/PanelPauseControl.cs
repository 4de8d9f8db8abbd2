using UnityEngine;

public class PanelPauseControl : MonoBehaviour
{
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
