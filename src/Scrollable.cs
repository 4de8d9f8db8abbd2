using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out one ItemPrefab copy per item from mIScrollable in a grid of this RectTransform, resizes
/// itself along the scroll axis to fit, and sends the children back to the pool when disabled.
/// </summary>
public class Scrollable : MonoBehaviour
{
    public GameObject mIScrollable;                       // The object that provide IScrollable interface
    public GameObject ItemPrefab;                         // Prefab item
    public bool Horizontal = true;                        // Horizontal or vertical
    public int RownCount = 1;                             // For horizontal : amount of rows, for vertical : amount of columns
    public int ColumnCount = 1;                           // For horizontal : amount of columns, for vertical : amount of rows               


    int ItemCount = 1;                                      // Total amount of items
    float offset;                                           // Distance between 2 items


    // Lays out the items on every enable, since OnDisable hands them back to the pool.
    void OnEnable()
    {
        if (Horizontal)                     //Horizontal
        {
            ItemCount = mIScrollable.GetComponent<IScrollable>().GetAmountItem();
            // With zero or negative items nothing is spawned and the size is left as it is.
            if (ItemCount <= 0)
            {
                return;
            }
            RectTransform mItem = ItemPrefab.GetComponent<RectTransform>();
            RectTransform self = gameObject.GetComponent<RectTransform>();

            // RownCount must be above zero. Each row gets an equal share of the height, and the
            // item keeps the prefab's aspect ratio. Example: height 300, 3 rows gives rowWidth
            // 100; a 50x80 prefab gives scale 1.25, itemWidth 62.5 and offset about 20.8.
            float rowWidth = self.rect.height / RownCount;
            // Scale item
            float scale = rowWidth / mItem.rect.height;
            float itemWidth = mItem.rect.width * scale;
            offset = itemWidth / 3f;

            // Ceiling division, so a partly filled column still counts. Example: 7 items in 3 rows
            // gives 2 + 1 = 3 columns.
            ColumnCount = ItemCount / RownCount;    // Calculate Column
            if (ItemCount % RownCount > 0)
                ColumnCount++;
            // Scrollable size
            float scrollableWidth = (itemWidth + offset) * ColumnCount;
            // Symmetric offsets add scrollableWidth to the anchored width, centred on the anchors.
            self.offsetMin = new Vector2(-scrollableWidth / 2f, self.offsetMin.y);
            self.offsetMax = new Vector2(scrollableWidth / 2f, self.offsetMax.y);

            // Spanw
            int column = -1;
            // Items fill a column from the bottom row upward before moving right. Column starts at
            // -1 so that item 0 lands in column 0.
            for (int i = 0; i < ItemCount; i++)
            {
                if (i % RownCount == 0)
                    column++;

                // Spawn Item
                GameObject mItemSpawn = ObjectPoolExtensions.Spawn(ItemPrefab, gameObject.transform);
                // The position offsets below assume unit scale.
                mItemSpawn.transform.localScale = Vector3.one;
                mIScrollable.GetComponent<IScrollable>().ApplyItem(mItemSpawn, i);
                // Scale item
                RectTransform rt = mItemSpawn.GetComponent<RectTransform>();
                // Determine position
                // X
                float x = -scrollableWidth / 2f + (itemWidth + offset) * column;
                // Y
                float y = -self.rect.height / 2f + rowWidth * (i % RownCount);
                rt.offsetMin = new Vector2(x, y);
                // Move the point max to create a size with
                x = rt.offsetMin.x + itemWidth;
                y = rt.offsetMin.y + rowWidth;
                rt.offsetMax = new Vector2(x, y);
            }
        }
        else
        {       //Vertical

            ItemCount = mIScrollable.GetComponent<IScrollable>().GetAmountItem();
            if (ItemCount <= 0)
            {
                return;
            }
            RectTransform mItem = ItemPrefab.GetComponent<RectTransform>();
            RectTransform self = gameObject.GetComponent<RectTransform>();

            // ColumnCount must be above zero. The item height keeps the prefab's aspect ratio, and
            // offset 0 leaves no gap between rows.
            float columnWidth = self.rect.width / ColumnCount;
            // Scale item
            float scale = columnWidth / mItem.rect.width;
            float itemHeight = mItem.rect.height * scale;
            offset = 0.0f;

            RownCount = ItemCount / ColumnCount;    // Calculate Row
            if (ItemCount % ColumnCount > 0)
                RownCount++;

            float scrollableHeight = (itemHeight + offset) * RownCount;
            self.offsetMin = new Vector2(self.offsetMin.x, -scrollableHeight / 2f);
            self.offsetMax = new Vector2(self.offsetMax.x, scrollableHeight / 2f);

            // Spanw
            int row = 0;
            // Row starts at 0 and becomes 1 on item 0, so the first row's top edge sits at height
            // / 2.
            for (int i = 0; i < ItemCount; i++)
            {
                if (i % ColumnCount == 0)
                    row++;

                // Spawn item
                GameObject mItemSpawn = ObjectPoolExtensions.Spawn(ItemPrefab, gameObject.transform);
                // The position offsets below assume unit scale.
                mItemSpawn.transform.localScale = Vector3.one;
                mIScrollable.GetComponent<IScrollable>().ApplyItem(mItemSpawn, i);
                // Scale item
                RectTransform rt = mItemSpawn.GetComponent<RectTransform>();
                // Determine position
                // X
                float x = -self.rect.width / 2f + columnWidth * (i % ColumnCount);
                // Y
                float y = self.rect.height / 2f - (itemHeight + offset) * row;
                rt.offsetMin = new Vector2(x, y);
                // Move the point max to create a size with
                x = rt.offsetMin.x + columnWidth;
                y = rt.offsetMin.y + itemHeight;
                rt.offsetMax = new Vector2(x, y);
            }
        }//End Horizontal
    }

    private void OnDisable()
    {
        foreach (Transform c in transform)
        {
            c.gameObject.Recycle();
        }
    }
}

/// <summary>
/// Provides the items a Scrollable lays out: how many, and how each spawned item is filled.
/// </summary>
public interface IScrollable
{
    int GetAmountItem();
    void ApplyItem(GameObject go, int type);
}
