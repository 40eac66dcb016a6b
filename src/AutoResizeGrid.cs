using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sizes grid cells so col by row cells fill this RectTransform.
/// </summary>
public class AutoResizeGrid : MonoBehaviour
{
    public int row;
    public int col;

    // Start is called before the first frame update
    void Start()
    {
        RectTransform parentRect = gameObject.GetComponent<RectTransform>();
        GridLayoutGroup grid = gameObject.GetComponent<GridLayoutGroup>();
        // Subtracts a spacing per gap between cells. Example: width 400, col 4, spacing 10 gives
        // (400 - 30) / 4 = 92.5. A row or col of zero divides by zero.
        grid.cellSize = new Vector2((parentRect.rect.width - ((col - 1) * grid.spacing.x)) / col, (parentRect.rect.height - ((row - 1) * grid.spacing.y)) / row);
    }
}
