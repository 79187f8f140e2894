/*
 * Arranges a layout group's children in a square grid that fills this rect. The number of rows and
 * columns is the square root of the child count rounded up, and each cell takes an equal share of
 * the width and height. All positioning happens in the horizontal input pass; the other layout
 * callbacks are empty.
 */
using UnityEngine;
using UnityEngine.UI;


public class FlexibleGridLayout : LayoutGroup
{
    [SerializeField] private int rows;
    [SerializeField] private int columns;
    [SerializeField] private Vector2 cellSize;

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();

        // With 5 children the root is about 2.24, giving a 3 by 3 grid in which the fifth child
        // (index 4) sits at row 1, column 1.
        float squareRoot = Mathf.Sqrt(rectChildren.Count);

        rows = Mathf.CeilToInt(squareRoot);
        columns = Mathf.CeilToInt(squareRoot);

        float width = rectTransform.rect.width;
        float height = rectTransform.rect.height;

        float cellWidth = (width / (float)columns);
        float cellHeight = (height / (float)rows);

        cellSize.x = cellWidth;
        cellSize.y = cellHeight;

        int columnCount = 0;
        int rowCount = 0;

        for(int i = 0; i < rectChildren.Count; i++)
        {
            rowCount = i / columns;
            columnCount = i % columns;

            var item = rectChildren[i];

            var xPos = cellSize.x * columnCount;
            var yPos = cellSize.y * rowCount;

            SetChildAlongAxis(item, 0, xPos, cellSize.x);
            SetChildAlongAxis(item, 1, yPos, cellSize.y);
        }
    }

    public override void CalculateLayoutInputVertical()
    {
    }

    public override void SetLayoutHorizontal()
    {
    }

    public override void SetLayoutVertical()
    {
    }
}
