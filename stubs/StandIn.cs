// Part of the stand-ins, not of any outside library: what the stand-in services share. An answer that a real
// service gives later (an init, a loaded ad, a store's reply) comes on the host's next frame, and what a
// player would see of a service is printed on standard output.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns {
	internal class StandIn : MonoBehaviour {
		private static StandIn s_instance;
		private Queue<Action> m_pending = new Queue<Action>();

		public static void Later(Action answer) {
			if (null == s_instance) {
				var obj = new GameObject("StandInServices");
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<StandIn>();
			}
			s_instance.m_pending.Enqueue(answer);
		}

		public static void Show(string what) => Console.WriteLine(what);

		private void Update() {
			for (int count = m_pending.Count; count > 0; --count) {
				m_pending.Dequeue()();
			}
		}
	}
}
