using UnityEngine;
using UnityEngine.UI;

public class PanelWinControl : MonoBehaviour
{
    public Text TextScore;

    /// <summary>
    /// Board spawns the panel before it moves the level score into the total, so the score is
    /// read here, when the panel is enabled.
    /// </summary>
    void OnEnable()
    {
        Time.timeScale = 0f;
        TextScore.text = Board.Instance.ScoreLevel + "";
    }

    public void ButtonNext_OnClick()
    {
        Player.Instance.Level++;
        Player.Save();
        OnlineController.Instance.StartCoroutine(OnlineController.Instance.AddScore());
        HudControl.Instance.TriggerLoadSceneGameplay();
    }
}
