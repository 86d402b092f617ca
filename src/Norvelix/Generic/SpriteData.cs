/*
 * Pairs an id with a sprite as a serializable inspector entry.
 */
using System;
using UnityEngine;

namespace Norvelix.Generic {
	[Serializable]
	public class SpriteData {
		public string m_id;
		public Sprite m_sprite;
	}
}
