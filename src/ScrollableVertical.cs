/*
 * Fills a pooled grid each time it is enabled, taking the item count and the content of each item
 * from the nearest IScrollable among its parents. It returns every child to the pool when
 * disabled. Cells span the container width divided by the column count and keep the prefab's
 * aspect ratio. The container is resized to fit all rows.
 */
using UnityEngine;

public class ScrollableVertical : MonoBehaviour 
{
    public GameObject itemPrefab;
    /// <summary>
    /// Overwritten on every enable from the IScrollable source. columnCount stays at 1, which makes
    /// this a single-column list.
    /// </summary>
    private int itemCount = 1;
    private int columnCount = 1;
    

    void OnEnable() 
    {
        SetItemCountFromListItem();

        // An empty source leaves the container at its previous size and spawns nothing.
        if(itemCount <= 0) return;

        RectTransform rowRectTransform = itemPrefab.GetComponent<RectTransform>();
        RectTransform containerRectTransform = gameObject.GetComponent<RectTransform>();
        
        float width = containerRectTransform.rect.width / columnCount;
        float ratio = width / rowRectTransform.rect.width;
        float height = rowRectTransform.rect.height * ratio;
        int rowCount = itemCount / columnCount; 
        if (itemCount % columnCount > 0)
            rowCount++; 
        
        float scrollHeight = height * rowCount; 
        containerRectTransform.offsetMin = new Vector2(containerRectTransform.offsetMin.x, -scrollHeight / 2); 
        containerRectTransform.offsetMax = new Vector2(containerRectTransform.offsetMax.x, scrollHeight / 2); 

        int j = 0;
        for (int i = 0; i < itemCount; i++) 
        {
            if (i % columnCount == 0)
                j++; 
           
            
            // Items come from Spawn under this transform and go back through Recycle rather than
            // being destroyed. SetTypeItem gets the item's index.
            GameObject newItem = itemPrefab.Spawn(transform);
            SetTypeItem(newItem,i);
            RectTransform rectTransform = newItem.GetComponent<RectTransform>();
            
            float x = -containerRectTransform.rect.width / 2 + width * (i % columnCount);
            float y = containerRectTransform.rect.height / 2 - height * j;
            rectTransform.offsetMin = new Vector2(x, y);
            x = rectTransform.offsetMin.x + width;
            y = rectTransform.offsetMin.y + height;
            rectTransform.offsetMax = new Vector2(x, y);
        }
    }

    void OnDisable() 
    {
        // Every child is recycled, including any that OnEnable did not spawn.
        foreach(Transform child in transform) 
        {
            child.gameObject.Recycle();
        }
    }

    void SetItemCountFromListItem() 
    {
        itemCount = GetComponentInParent<IScrollable>().GetAmountItem();
    }

    void SetTypeItem(GameObject go, int pos) 
    {
        GetComponentInParent<IScrollable>().ApplyItem(go, pos);
    }

}
