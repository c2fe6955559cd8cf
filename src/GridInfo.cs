using UnityEngine;
using UnityEngine.UI;

/// <summary>The layout of one kind of item in a grid: the grid's padding, each cell's size and the spacing between cells.</summary>
public class GridInfo
{
    public RectOffset padding;
    public Vector2 cellSize;
    public Vector2 spacing;
}

public static class GridInfoExtensions
{
    /// <summary>Lays the grid out for the given kind of item.</summary>
    public static void SetInfo(this GridLayoutGroup grid, GridInfo info)
    {
        grid.padding = info.padding;
        grid.cellSize = info.cellSize;
        grid.spacing = info.spacing;
    }
}
