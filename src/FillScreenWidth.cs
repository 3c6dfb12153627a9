/*
 * On screens taller than the design aspect, sizes the orthographic camera so its visible width
 * equals screenWidth at 100 pixels per unit, then aligns its top or bottom with the design area.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof (Camera))]
public class FillScreenWidth : MonoBehaviour
{
	public int screenWidth;
	public int screenHeight;
	public ScreenPosition screenPosition;

	public enum ScreenPosition {Center, Top, Bottom}

	void Awake ()
	{
		// Example: a 720x1280 design on a 1080x2160 screen gives 2 > 1.78 and a size of
		// 2160*720/(1080*200) = 7.2, and Top sets y to 6.4 - 7.2 = -0.8. Wider screens keep the
		// editor size.
		if ((float)Screen.height / Screen.width > (float)screenHeight / screenWidth) {
			GetComponent<Camera> ().orthographicSize = (float)(Screen.height * screenWidth) / (Screen.width * 200);
		} else {
			return;
		}

		if (screenPosition == ScreenPosition.Top) {
			transform.SetPositionY (screenHeight / 200f - GetComponent<Camera> ().orthographicSize);

		} else if (screenPosition == ScreenPosition.Bottom) {
			transform.SetPositionY (GetComponent<Camera> ().orthographicSize - screenHeight / 200f);
		}
	}
}
