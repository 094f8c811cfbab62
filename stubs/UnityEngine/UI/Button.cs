// Stand-in for the Unity engine (UnityEngine.UI.Button): plain C# that calls its onClick listeners when clicked; not Unity's code.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled)
				m_OnClick.Invoke();
		}
	}
}
