/*
 * On its first enable, sizes a grid layout's cells as fractions of the screen and sets fixed
 * spacing, so the cell count across the screen stays the same at any resolution.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridLayoutSizeOverride : MonoBehaviour
{
	GridLayoutGroup glg;

	public float size_x_offset = 7.31429f, size_y_offset = 7.6f;
	public float spacing_x_offset = 20, spacing_y_offset;

	void OnEnable ()
	{
		// Once the group is cached, later enables keep the first sizes even if the screen has
		// changed.
		if (glg != null)
			return;

		glg = GetComponent<GridLayoutGroup>();

		// Screen size divided by the offsets, e.g. 1920 / 7.31429 ≈ 262.5 px wide and 1080 / 7.6 ≈
		// 142.1 px high.
		float size_x = Screen.width/size_x_offset;
		float size_y = Screen.height/size_y_offset;

		glg.cellSize = new Vector2(size_x, size_y);
		glg.spacing = new Vector2(spacing_x_offset, spacing_y_offset);

		Debug.Log( size_x + " " + size_y);
	}
}
