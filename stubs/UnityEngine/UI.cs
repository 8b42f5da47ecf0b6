// Stand-in for Unity's UI: RectTransform, UnityEngine.EventSystems.UIBehaviour
// and the UnityEngine.UI widgets (Text, Image, InputField, Button, Dropdown).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}
}

namespace UnityEngine.EventSystems
{
	// UI objects carry a RectTransform in place of the Transform.
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>(); }
		public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform
		{
			get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); }
		}
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
		/// <summary>
		/// Unity also divides by the image's pixels per unit and pins anchorMax to anchorMin; this
		/// stub copies the sprite's rect size unchanged and leaves the anchors alone.
		/// </summary>
		public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class Button : Selectable
	{
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;
			public OptionData(string text) { this.text = text; }
		}

		public List<OptionData> options = new List<OptionData>();
		int m_Value;

		public int value
		{
			get { return m_Value; }
			set { m_Value = Mathf.Clamp(value, 0, options.Count - 1 < 0 ? 0 : options.Count - 1); }
		}
		public void ClearOptions() { options.Clear(); m_Value = 0; }
		public void AddOptions(List<string> texts) { foreach (string t in texts) options.Add(new OptionData(t)); }
	}
}
