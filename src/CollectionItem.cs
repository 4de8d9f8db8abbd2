/*
 * Places a collection entry at x = ID * 1000, loads its sprite from Resources by ID, and shows
 * either its number out of 77 or a blacked-out image with its unlock level.
 */
using UnityEngine;

using UnityEngine.UI;

public class CollectionItem : MonoBehaviour
{
    public int ID;
    public Text text;

    // Use this for initialization
    void Start()
    {
        this.transform.SetPositionX(ID * 1000);

        this.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Animal/" + ID);

        int value = Define.HardMode ? 32 : 21;

        // In easy mode at Level 5, ID 30 gives 26 < 30, so the entry is locked and reads "Unlock
        // at level 9".
        if (Singleton<Player>.Instance.Level + value < ID)
        {
            this.gameObject.GetComponent<Image>().color = new Color32(0, 0, 0, 255);
            text.text = "Unlock at level " + (ID - value);
        }
        else
        {
            text.text = ID + "/77";
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
