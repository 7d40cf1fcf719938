/*
 * Places immediate-mode GUI controls on a fixed grid of 14 columns by 10 rows covering the screen,
 * turning cell coordinates and spans into pixel rectangles. Cell size is computed only once, so
 * later resolution changes are not picked up.
 */
using UnityEngine;

public static class GUIGrid
{
    const int Rows = 10;
    const int Columns = 14;

    static int cellWidth;
    static int cellHeight;

	static GUIGrid()
	{
		// Integer division drops remainders: at 1920x1080 the cells are 137 by 108 pixels, which
		// leaves 2 pixels unused on the right.
		cellWidth = Screen.width / Columns;
		cellHeight = Screen.height / Rows;
	}

	public static bool Button(int column, int row, string label)
    {
		return GUI.Button(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
    }

    /// <summary>
    /// Width and height count cells, not pixels.
    /// </summary>
    public static bool Button(int column, int row, int width, int height, string label)
    {
        return GUI.Button(new Rect(cellWidth * column, cellHeight * row, cellWidth * width, cellHeight * height), label);
    }

	public static bool RepeatButton(int column, int row, string label)
	{
		return GUI.RepeatButton(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
	}

	public static void Box(int column, int row, string label)
	{
		GUI.Box(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
	}

	public static void Box(int column, int row, int width, int height, string label)
	{
		GUI.Box(new Rect(cellWidth * column, cellHeight * row, cellWidth * width, cellHeight * height), label);
	}

	public static string TextField(int column, int row, string label)
	{
		return GUI.TextField(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
	}
}
