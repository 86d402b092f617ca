/*
 * Delivers each broadcast to the observers registered under exactly its type T. AddObserver adds
 * each observer once per type, and a type with no observers is ignored.
 */
using System;
using System.Collections.Generic;

namespace Norvelix.Generic {
	public interface IObserver<T> {
		void ReceiveMessage(T message);
	}

	/// <summary>
	/// Hands each message to the observers of its type.
	/// </summary>
	public class CMessenger {

		private Dictionary<Type, List<object>> m_observers = new Dictionary<Type, List<object>>();

		public void AddObserver<T>(IObserver<T> observer) {
			if (!m_observers.TryGetValue(typeof(T), out List<object> observers)) {
				observers = new List<object>();
				m_observers.Add(typeof(T), observers);
			}
			if (!observers.Contains(observer)) {
				observers.Add(observer);
			}
		}

		public void BroadcastMessage<T>(T message) {
			if (m_observers.TryGetValue(typeof(T), out List<object> observers)) {
				// Loops over a copy, so an observer may register others during delivery.
				foreach (IObserver<T> observer in observers.ToArray()) {
					observer.ReceiveMessage(message);
				}
			}
		}
	}
}
