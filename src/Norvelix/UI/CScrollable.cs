using System;
using UnityEngine;

namespace Norvelix.UI {
	public enum SwipeAxis { Horizontal, Vertical }

	/// <summary>
	/// Moves a content rect along one axis with the player's drag, within its extent, and lets it glide
	/// on after the release until it comes to rest.
	/// </summary>
	public class CScrollable {

		// Share of the glide's speed kept after one second.
		private const float DecelerationRate = 0.135f;
		private const float RestSpeed = 1f;

		private RectTransform m_content;
		private SwipeAxis m_axis;
		private Vector2 m_extent;
		private float m_scale;

		private bool m_isScrolling;
		private float m_frameDelta;
		private float m_velocity;

		/// <param name="extent">The lowest and highest position.</param>
		/// <param name="scale">The scale the content is drawn at: a drag's delta is divided by it.</param>
		public CScrollable(RectTransform content, SwipeAxis axis, Vector2 extent, float scale) {
			m_content = content;
			m_axis = axis;
			m_extent = extent;
			m_scale = scale;
		}

		public void OnBeginScroll() {
			m_isScrolling = true;
			m_frameDelta = 0f;
			m_velocity = 0f;
		}

		public void OnScroll(Vector2 delta) {
			float move = (m_axis == SwipeAxis.Vertical ? delta.y : delta.x) / m_scale;
			m_frameDelta += move;
			Position += move;
		}

		public void OnEndScroll() {
			m_isScrolling = false;
		}

		public void UpdateScroll(float dt) {
			if (m_isScrolling) {
				m_velocity = dt > 0f ? m_frameDelta / dt : 0f;
				m_frameDelta = 0f;
				return;
			}
			if (m_velocity == 0f) {
				return;
			}
			float position = Position + m_velocity * dt;
			Position = position;
			m_velocity *= (float)Math.Pow(DecelerationRate, dt);
			// At rest once slow, or once it reaches an end of the extent.
			if (Math.Abs(m_velocity) < RestSpeed || Position != position) {
				m_velocity = 0f;
			}
		}

		private float Position {
			get {
				return m_axis == SwipeAxis.Vertical ? m_content.anchoredPosition.y : m_content.anchoredPosition.x;
			}
			set {
				float position = Math.Clamp(value, m_extent.x, m_extent.y);
				Vector2 anchored = m_content.anchoredPosition;
				if (m_axis == SwipeAxis.Vertical) {
					anchored.y = position;
				}
				else {
					anchored.x = position;
				}
				m_content.anchoredPosition = anchored;
			}
		}
	}
}
