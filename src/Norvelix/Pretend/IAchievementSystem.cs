using Norvelix.Core;
using System;

namespace Norvelix.Pretend {
	/// <summary>
	/// The engine's system of tasks, hearts and gifts.
	/// </summary>
	public interface IAchievementSystem : ISystem {
		void AddAchievement(string id);
		bool HasObtainedGift(string id);
		void AddGiftObserver(IAchievementGiftObserver observer);
	}

	public interface IAchievementGiftObserver {
		void OnObtainedGift(string id);
	}

	[Serializable]
	public class AchievementData {
		public string Id;
	}
}
