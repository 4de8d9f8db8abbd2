using UnityEngine;
using UnityEngine.UI;

public class PanelHelpControl : MonoBehaviour {
    public Text TextHelp1; 
    void OnEnable()
    {
        RectTransform rt = GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        // Pauses while open; closing sets the scale back to 1.
        Time.timeScale = 0f;
        this.transform.localScale = Vector3.one;

        // Looked up each time the panel opens, so it follows the language active then.
        TextHelp1.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Text.Help1");
    }

    public void ButtonClose_OnClick()
    {   
        gameObject.Recycle();
        Time.timeScale = 1;
    }
}
