using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Norvelix.UI {
	public class SwipeEventData {
		public SwipeEventData(Vector2 delta) {
			Delta = delta;
		}

		public Vector2 Delta { get; private set; }
	}

	/// <summary>
	/// Passes the player's drags on an object to its listeners.
	/// </summary>
	public class CGestureHandler {

		public Action<SwipeEventData> OnStartSwipeListeners;
		public Action<SwipeEventData> OnSwipingListeners;
		public Action<SwipeEventData> OnEndSwipeListeners;

		private GameObject m_gameObject;

		public CGestureHandler(GameObject gameObject) {
			m_gameObject = gameObject;
		}

		/// <summary>
		/// The object receives the drags of the host's input from now on.
		/// </summary>
		public void SetDraggable() {
			m_gameObject.AddComponent<CDragReceiver>().m_handler = this;
		}
	}

	public class CDragReceiver : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

		public CGestureHandler m_handler;

		public void OnBeginDrag(PointerEventData eventData) {
			m_handler.OnStartSwipeListeners?.Invoke(new SwipeEventData(eventData.delta));
		}

		public void OnDrag(PointerEventData eventData) {
			m_handler.OnSwipingListeners?.Invoke(new SwipeEventData(eventData.delta));
		}

		public void OnEndDrag(PointerEventData eventData) {
			m_handler.OnEndSwipeListeners?.Invoke(new SwipeEventData(eventData.delta));
		}
	}
}
