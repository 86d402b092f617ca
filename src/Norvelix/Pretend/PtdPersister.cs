using System.Collections.Generic;

namespace Norvelix.Pretend {
	/// <summary>
	/// The saved state of a pretend-play game. A first start is in English with the sound on.
	/// </summary>
	public class PtdPersister {
		public HashSet<string> Achievements { get; set; } = new HashSet<string>();
		public HashSet<string> Gifts { get; set; } = new HashSet<string>();
		public int AchievementHeart { get; set; }
		public string Language { get; set; } = "en";
		public float SoundVolume { get; set; } = 1f;
		public bool AdsRemoved { get; set; }
		public List<string> Products { get; set; } = new List<string>();

		public bool ProductExists(string id) {
			return Products.Contains(id);
		}

		public void SetProduct(string id) {
			if (!ProductExists(id)) {
				Products.Add(id);
			}
		}

		public bool HasAnyProduct() {
			return Products.Count > 0;
		}
	}
}
