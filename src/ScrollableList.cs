/*
 * Builds a static grid of itemCount prefab copies once at start. Each cell is scaled to the
 * container width, and the container is resized vertically to fit all rows.
 */
using UnityEngine;

public class ScrollableList : MonoBehaviour 
{
    public GameObject itemPrefab;
    public int itemCount = 10;
    public int columnCount = 1;
    
    void Start() 
    {
        RectTransform rowRectTransform = itemPrefab.GetComponent<RectTransform>();
        RectTransform containerRectTransform = gameObject.GetComponent<RectTransform>();
        
        
        float width = containerRectTransform.rect.width / columnCount;
        float ratio = width / rowRectTransform.rect.width;
        // Cell height keeps the prefab's aspect ratio: a 300-wide container with 2 columns gives
        // 150-wide cells, so a 100×50 prefab becomes 150×75.
        float height = rowRectTransform.rect.height * ratio;
        // Rows round up: 10 items in 3 columns give 3 full rows plus 1 for the remainder, so 4
        // rows.
        int rowCount = itemCount / columnCount; 
        if (itemCount % columnCount > 0)
            rowCount++; 
        
        float scrollHeight = height * rowCount; 
        containerRectTransform.offsetMin = new Vector2(containerRectTransform.offsetMin.x, -scrollHeight / 2); 
        containerRectTransform.offsetMax = new Vector2(containerRectTransform.offsetMax.x, scrollHeight / 2); 

        int j = 0;
        for (int i = 0; i < itemCount; i++) 
        {
            // j counts rows from 1, so row 1's bottom edge lies one cell height below the
            // container top and its top edge sits at the container top.
            if (i % columnCount == 0)
                j++; 
           
            
            GameObject newItem = Instantiate(itemPrefab) as GameObject;            
            newItem.name = gameObject.name + " item at (" + i + "," + j + ")";
            newItem.transform.parent = gameObject.transform; 
            RectTransform rectTransform = newItem.GetComponent<RectTransform>();
            
            float x = -containerRectTransform.rect.width / 2 + width * (i % columnCount);
            float y = containerRectTransform.rect.height / 2 - height * j;
            rectTransform.offsetMin = new Vector2(x, y);
            x = rectTransform.offsetMin.x + width;
            y = rectTransform.offsetMin.y + height;
            rectTransform.offsetMax = new Vector2(x, y);
        }
    }

}
