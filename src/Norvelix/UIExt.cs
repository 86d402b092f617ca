using UnityEngine;
using UnityEngine.UI;

namespace Norvelix {
	public static class UIExt {
		/// <summary>
		/// Sizes the image to its sprite's proportions, its longer side maxSize units.
		/// </summary>
		public static void SetMaxSize(this Image image, float maxSize) {
			if (null == image.sprite) {
				return;
			}
			Rect rect = image.sprite.rect;
			float ratio = maxSize / System.Math.Max(rect.width, rect.height);
			image.rectTransform.sizeDelta = new Vector2(rect.width * ratio, rect.height * ratio);
		}

		/// <summary>
		/// The scale the rect is drawn at: its own times its parents'.
		/// </summary>
		public static float Scale(this RectTransform rect) {
			float scale = 1f;
			for (Transform t = rect; null != t; t = t.parent) {
				scale *= t.localScale.x;
			}
			return scale;
		}
	}
}
