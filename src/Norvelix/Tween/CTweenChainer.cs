using System;
using System.Collections.Generic;
using UnityEngine;

namespace Norvelix.Tween {
	/// <summary>
	/// Plays the tweens of the objects added to it one after another, then calls back.
	/// </summary>
	public class CTweenChainer {

		private List<CTween> m_tweens = new List<CTween>();
		private Queue<CTween> m_chain = new Queue<CTween>();
		private CTween m_current;
		private Action m_callback;

		public bool IsPlaying {
			get {
				return null != m_current;
			}
		}

		/// <summary>
		/// Takes the tweens that the object and its children hold, inactive ones too when asked.
		/// </summary>
		public void Add(GameObject obj, bool includeInactive) {
			m_tweens.AddRange(obj.GetComponentsInChildren<CTween>(includeInactive));
		}

		/// <summary>
		/// Plays the tweens with those ids, in the order of the ids.
		/// </summary>
		public void PlayExistingTween(string[] ids, Action callback) {
			var chain = new List<CTween>();
			foreach (string id in ids) {
				chain.AddRange(m_tweens.FindAll(x => x.m_id == id));
			}
			Play(chain, callback);
		}

		public void PlayExistingAll() {
			Play(m_tweens, null);
		}

		/// <summary>
		/// Ends every tween left in the chain at once.
		/// </summary>
		public void FastForward() {
			while (null != m_current) {
				m_current.UpdateTween(m_current.m_duration);
				Next();
			}
		}

		public void Update(float dt) {
			if (null != m_current) {
				m_current.UpdateTween(dt);
				if (!m_current.IsPlaying) {
					Next();
				}
			}
		}

		private void Play(List<CTween> chain, Action callback) {
			m_chain = new Queue<CTween>(chain);
			m_callback = callback;
			Next();
		}

		private void Next() {
			m_current = m_chain.Count > 0 ? m_chain.Dequeue() : null;
			if (null != m_current) {
				m_current.Play();
			}
			else if (null != m_callback) {
				Action callback = m_callback;
				m_callback = null;
				callback();
			}
		}
	}
}
