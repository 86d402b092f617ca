/*
 * Tracks which pretend-play achievements are done, shows them as a scrollable list of ticked
 * cells, and awards a gift for every third new achievement. StartSystem must run first: it fetches
 * the shared PtdPersister and the sound and locale managers, builds one cell per AchievementData,
 * and creates the scroller and both tweeners. AddAchievement then updates the persisted
 * achievement list and heart count, redraws the hearts, plays the reward and notification tweens
 * and tells gift observers. UpdateSystem advances the scroller and tweeners each frame, and
 * OnChangeScene drops all observers.
 */
using Norvelix;
using Norvelix.Audio;
using Norvelix.Core;
using Norvelix.Generic;
using Norvelix.Locale;
using Norvelix.Pretend;
using Norvelix.Serialization;
using Norvelix.UI;
using Norvelix.Tween;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Dravatia.Pretend {
	public class NordetorPtdAchievement : MonoBehaviour, IAchievementSystem {

		/// <summary>
		/// Used as the first cell and cloned for every other entry in m_data.
		/// </summary>
		public NordetorPtdAchievementCell m_templateCell;
		public GameObject[] m_hearts;
		public Text m_txtHeart;
		/// <summary>
		/// Order matters: cell i is initialised from entry i.
		/// </summary>
		public List<AchievementData> m_data = new List<AchievementData>();
		public GameObject m_groupReward;
		public GameObject m_notif;
		public Text m_txtNotif;
		public Image m_imgReward;

		public GameObject m_view;
		/// <summary>
		/// Gift k is granted when the heart count reaches 3 * (k + 1).
		/// </summary>
		public SpriteData[] m_gifts;

		private PtdPersister m_persister;

		private SfxManager m_sfxManager;
		private LocalizationManager m_locale;

		private List<NordetorPtdAchievementCell> m_cells = new List<NordetorPtdAchievementCell>();
		private CScrollable m_scrollable;

		private RectTransform m_rectTransform;

		private CTweenChainer m_rewardTweener;
		private CTweenChainer m_notifTweener;

		private HashSet<IAchievementGiftObserver> m_giftObservers = new HashSet<IAchievementGiftObserver>();

		/// <summary>
		/// The view is flipped first, so the sound matches the new state.
		/// </summary>
		public void ToggleShow() {
			m_view.SetActive(!m_view.activeSelf);
			m_sfxManager.PlaySound(m_view.activeSelf ? "paper_open" : "paper_close");
		}

		/// <summary>
		/// Hiding fast-forwards the reward tween so it does not keep running on a hidden group.
		/// </summary>
		public void ShowReward(bool flag) {
			m_groupReward.SetActive(flag);
			if (flag) {
				m_rewardTweener.PlayExistingTween(new string[] { "onshowreward" }, null);
			}
			else {
				m_rewardTweener.FastForward();
			}
		}

		/// <summary>
		/// The cell is ticked on every call, but the heart, gift and notification only follow the
		/// first time an id is added.
		/// </summary>
		public void AddAchievement(string id) {
			m_cells.Find(x => x.Id.IsEqual(id)).Tick(true);
			if (!m_persister.Achievements.Contains(id)) {
				m_persister.Achievements.Add(id);
				++m_persister.AchievementHeart;

				RenderHeart();
				// Example: a heart count of 6 gives i = 6 / 3 - 1 = 1, so the second gift is
				// offered.
				if (m_persister.AchievementHeart % 3 == 0) {
					int i = m_persister.AchievementHeart / 3 - 1;

					// Counts beyond the gift table, or gifts already owned, award nothing.
					if (i < m_gifts.Length && !m_persister.Gifts.Contains(m_gifts[i].m_id)) {
						m_persister.Gifts.Add(m_gifts[i].m_id);
						m_imgReward.sprite = m_gifts[i].m_sprite;
						m_imgReward.SetMaxSize(100f);

						ShowReward(true);

						foreach (IAchievementGiftObserver observer in m_giftObservers) {
							observer.OnObtainedGift(m_gifts[i].m_id);
						}
					}
				}

				// A notification tween that is already playing is left running rather than
				// restarted.
				if (!m_notifTweener.IsPlaying) {
					m_notifTweener.PlayExistingAll();
				}

				m_txtNotif.text = "You completed a task!";				
				m_sfxManager.PlaySound("unlock_achievement");
			}	
		}

		public bool HasObtainedGift(string id) {
			return m_persister.Gifts.Contains(id);
		}

		public void AddGiftObserver(IAchievementGiftObserver observer) {
			m_giftObservers.Add(observer);
		}

		public void InitSystem() {
		}

		/// <summary>
		/// The tweeners and scroller are created here, so ShowReward, AddAchievement and
		/// UpdateSystem need this to have run.
		/// </summary>
		public void StartSystem(CavEngine gameEngine) {
			m_persister = gameEngine.GetSystem<GamePersisters>().GetPersister<PtdPersister>();

			m_sfxManager = gameEngine.GetSystem<AudioSystem>().GetManager<SfxManager>();
			m_locale = gameEngine.GetSystem<LocalizationManager>();

			m_rectTransform = GetComponent<RectTransform>();

			for (int i = 0; i < m_data.Count; ++i) {
				NordetorPtdAchievementCell cell = (i == 0) ? m_templateCell : null;
				if (null == cell) {
					GameObject obj = Instantiate(m_templateCell.gameObject);
					// Passing false keeps the clone's local layout under the shared parent.
					obj.transform.SetParent(m_templateCell.transform.parent, false);
					cell = obj.GetComponent<NordetorPtdAchievementCell>();
				}

				m_cells.Add(cell);
			}

			// Each cell shows the localized text for its id and is ticked if the persister already
			// holds that id.
			for (int i = 0; i < m_cells.Count; ++i) {
				m_cells[i].InitCell(m_data[i].Id, m_locale.GetLocalizedText(m_data[i].Id));

				if (m_persister.Achievements.Contains(m_data[i].Id)) {
					m_cells[i].Tick(true);
				}
			}

			RectTransform rectScroll = m_templateCell.transform.parent.GetComponent<RectTransform>();
			float cellHeight = 116f;
			float gap = 5f;
			// Scroll range example: with 10 cells it is 116 * 10 + 2.5 * 10 - 116 * 2.9 = 848.6.
			m_scrollable = new CScrollable(
				rectScroll,
				SwipeAxis.Vertical,
				new Vector2(
					0f,
					cellHeight * m_cells.Count + gap / 2f * m_cells.Count - cellHeight * 2.9f
				),
				m_rectTransform.Scale()
			);

			CGestureHandler scrollDragHandler = new CGestureHandler(rectScroll.gameObject);
			scrollDragHandler.SetDraggable();
			// Drag gestures on the list's parent drive the scroller's begin, move and end steps.
			scrollDragHandler.OnStartSwipeListeners += (SwipeEventData ev) => {
				m_scrollable.OnBeginScroll();
			};
			scrollDragHandler.OnSwipingListeners += (SwipeEventData ev) => {
				m_scrollable.OnScroll(ev.Delta);
			};
			scrollDragHandler.OnEndSwipeListeners += (SwipeEventData ev) => {
				m_scrollable.OnEndScroll();
			};

			RenderHeart();

			m_rewardTweener = new CTweenChainer();
			m_rewardTweener.Add(m_groupReward, true);

			m_notifTweener = new CTweenChainer();
			m_notifTweener.Add(m_notif, true);

			m_view.SetActive(false);
		}

		public void UpdateSystem(float dt) {
			m_scrollable.UpdateScroll(dt);

			m_rewardTweener.Update(dt);
			m_notifTweener.Update(dt);
		}

		/// <summary>
		/// Observers are dropped on every scene change, and the whole object is hidden in scene 0.
		/// </summary>
		public void OnChangeScene(int index) {
			m_giftObservers.Clear();
			gameObject.SetActive(index != 0);
		}

		/// <summary>
		/// Only the remainder mod 3 is shown: a count of 7 lights one heart and reads "1/N", where
		/// N is m_hearts.Length.
		/// </summary>
		private void RenderHeart() {
			for (int i = 0; i < m_hearts.Length; ++i) {
				m_hearts[i].SetActive(i < m_persister.AchievementHeart % 3);
			}

			m_txtHeart.text = string.Format("{0}/{1}", m_persister.AchievementHeart % 3, m_hearts.Length);
		}
	}
}
