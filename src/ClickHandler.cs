/*
 * Routes shape-button input to BlockManager. The static index, shared by all handlers, records the
 * first held button, and a click counts only while none is recorded, so clicks made while another
 * button is held are dropped.
 */
using UnityEngine;

public class ClickHandler : MonoBehaviour
{
	private static int shapeIndex = -1;

	public void OnDown (int index)
	{
		if (shapeIndex != -1)
			return;

		shapeIndex = index;
	}

	public void OnUp (int index)
	{
		if (shapeIndex != index)
			return;
				
		shapeIndex = -1;
	}

	public void OnClick (int index)
	{
		if (shapeIndex != -1)
			return;

		BlockManager.Instance.CheckToRemoveBlock (index);
	}

	public void ClickMenuButton ()
	{
		AudioManager.Instance.PressButton ();
		Application.LoadLevel ("MenuScene");
	}

	public void QuitGame ()
	{
		Application.Quit ();
	}
}
