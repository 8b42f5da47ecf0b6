// Stand-in for Unity's UI: RectTransform, UnityEngine.Events (UnityEvent, UnityAction),
// UnityEngine.EventSystems.UIBehaviour and the UnityEngine.UI widgets (Text, Image, InputField, Button, Dropdown).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke() { foreach (UnityAction a in m_Calls.ToArray()) a(); }
	}

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_Calls.ToArray()) a(arg0); }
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
		public int fontSize = 14;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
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
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;
			public Sprite image;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}
		public class DropdownEvent : UnityEvent<int> { }

		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		int m_Value;

		public int value
		{
			get { return m_Value; }
			set
			{
				value = Mathf.Clamp(value, 0, options.Count - 1 < 0 ? 0 : options.Count - 1);
				if (value == m_Value) return;
				m_Value = value;
				onValueChanged.Invoke(m_Value);
			}
		}
		public void ClearOptions() { options.Clear(); m_Value = 0; }
		public void AddOptions(List<string> texts) { foreach (string t in texts) options.Add(new OptionData(t)); }
		public void AddOptions(List<OptionData> list) { options.AddRange(list); }
	}
}
