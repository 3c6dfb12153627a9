// Stand-in for Unity's UI (UnityEngine.UI): Text and Button with the members that the scripts and the
// example host use. A Button's onClick is what the scene wires; the host invokes it for a click.
using System;

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
		public Color color;
		public TextAnchor alignment = TextAnchor.MiddleCenter;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Button : Component
	{
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();

		public class ButtonClickedEvent
		{
			Action listeners;

			public void AddListener (Action call)
			{
				listeners += call;
			}

			public void Invoke ()
			{
				listeners?.Invoke ();
			}
		}
	}
}
