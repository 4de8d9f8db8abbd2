/*
 * A modal dialog that pauses the game while it is open. Show sets the time scale to zero, chooses
 * which buttons are visible and wires them up. Pressing any button restores the earlier time
 * scale, calls the callback with Yes or No, and destroys the dialog. A banner ad is shown for as
 * long as the dialog is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public delegate void ConfirmDialogCallback(ConfirmDialogResult callbackValue);

public class ConfirmDialog : MonoBehaviour
{
    public Button ButtonConfirm;
    public Button ButtonYes;
    public Button ButtonNo;
    public Text TextTittle;
    public Text TextContent;
    private ConfirmDialogCallback callback;
    private float lastTimeScale;

    public void Start()
    {
        RectTransform rt = GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
    }

    public void Show(string title, string message, ConfirmDialogType type, ConfirmDialogCallback _callback = null)
    {
        callback = _callback;
        // Saved so that ButtonAction can restore the scale the game had before, rather than always
        // 1.
        lastTimeScale = Time.timeScale;
        Time.timeScale = 0f;
        ButtonConfirm.gameObject.SetActive(type == ConfirmDialogType.Confirm);
        ButtonYes.gameObject.SetActive(type == ConfirmDialogType.YesNo);
        ButtonNo.gameObject.SetActive(type == ConfirmDialogType.YesNo);

        if (TextTittle != null)
        {
            TextTittle.text = title;
        }
        if (TextContent != null)
        {
        TextContent.text = message;
        }
        

        AdsManager.ShowBanner();

        // Listeners are cleared before new ones are added, so a repeated Show does not fire the
        // callback more than once per press.
        ButtonConfirm.onClick.RemoveAllListeners();
        ButtonConfirm.onClick.AddListener(() => { ButtonAction(ConfirmDialogResult.Yes); });

        ButtonYes.onClick.RemoveAllListeners();
        ButtonYes.onClick.AddListener(() => { ButtonAction(ConfirmDialogResult.Yes); });

        ButtonNo.onClick.RemoveAllListeners();
        ButtonNo.onClick.AddListener(() => { ButtonAction(ConfirmDialogResult.No); });
    }

    void ButtonAction(ConfirmDialogResult result)
    {
        Time.timeScale = lastTimeScale;
        if (callback != null)
        {
            callback(result);
        }
        // Destroy takes effect at the end of the frame, so the banner call below still runs.
        Destroy(this.gameObject);
        AdsManager.HideBanner();
    }

    void Update()
    {
        if (Input.GetKeyUp("escape"))
        {
        }
    }
}

public enum ConfirmDialogType
{
    Confirm,
    YesNo
}

public enum ConfirmDialogResult
{
    Yes,
    No
}
