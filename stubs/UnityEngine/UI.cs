// Stand-in for Unity's UI module: the images, texts and buttons of the levels. A host invokes a
// button's onClick as a tap would.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Text : Behaviour
	{
		public string text = "";
		public Color color;
	}

	public class Button : Behaviour
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			readonly List<Action> listeners = new List<Action>();
			public void AddListener(Action call) => listeners.Add(call);
			public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
		}
	}

	public class Scrollbar : Behaviour { }
}
