/*
 * A full-screen panel that pauses the game when enabled, and on close returns itself to the pool
 * and sets the time scale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCollectionDragonBall : MonoBehaviour {
    void OnEnable()
    {
        RectTransform rt = GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        Time.timeScale = 0f;
        this.transform.localScale = Vector3.one;
    }

    public void ButtonClose_OnClick()
    {   
        gameObject.Recycle();
        Time.timeScale = 1;
    }
}
