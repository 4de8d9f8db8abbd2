using UnityEngine;
using UnityEngine.UI;

public class PanelCollectionDragonBall : MonoBehaviour {
    void OnEnable()
    {
        RectTransform rt = GetComponent<RectTransform>();
        Vector2 offsetmin = Vector3.zero;
        GetComponent<RectTransform>().offsetMax = offsetmin;
        rt.offsetMin = offsetmin;
        // Pauses while open; closing sets the scale to 1, not to any earlier value.
        Time.timeScale = 0f;
        this.transform.localScale = Vector3.one;
    }

    public void ButtonClose_OnClick()
    {   
        gameObject.Recycle();
        Time.timeScale = 1;
    }
}
