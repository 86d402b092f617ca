/*
 * Drives the game through its host with xUnit and checks the achievements panel, the gifts that
 * completed tasks unlock, and the scroll and tween helpers the panel is built on. The first three
 * tests start the game and go through the menu before acting, while the last two build bare
 * objects and step CScrollable and CTweenChainer by hand with chosen frame times. The third test
 * adds tasks to the achievement component's data before Start, so that the extra tasks are in
 * place when the game starts. Results are read back from object activity, text, sprites,
 * transforms and printed sound lines.
 */
using Dravatia.Pretend;
using Norvelix.Pretend;
using Norvelix.Tween;
using Norvelix.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AchievementTests : GameTest {
	private class GiftObserver : IAchievementGiftObserver {
		public List<string> m_gifts = new List<string>();
		public void OnObtainedGift(string id) => m_gifts.Add(id);
	}

	/// <summary>
	/// The rows of the object named List, in child order; each row's first Text holds the task's
	/// caption, and its child at index 1 is the tick the second test reads.
	/// </summary>
	private IEnumerable<Transform> Cells => Enumerable.Range(0, Game.Find("List").transform.childCount).Select(i => Game.Find("List").transform.GetChild(i));

	[Fact]
	public void Panel_ListsEveryTask_OpensAndCloses_AndScrollsWithinItsExtent() {
		Start();
		Run("Menu ToGame");
		Run("Achievements ToggleShow");
		Assert.True(Active("View"));
		Assert.Equal(1, Printed("[sound] play paper_open volume 1"));
		Assert.Equal(new[] { "Cook a meal", "Paint a picture", "Water the flowers", "Give the doll a bath", "Go shopping", "Put the baby to bed" },
			Cells.Select(x => x.GetComponentInChildren<Text>(true).text));

		var list = (RectTransform)Game.Find("List").transform;
		// A drag of 100 must move the list partway, and the three seconds of waiting must then
		// settle it at 374.6, which the later drag of -2000 shows to be the far end of a range
		// that starts at 0.
		Run("drag List 0 100");
		Assert.InRange(list.anchoredPosition.y, 50.01f, 374.6f);
		Run("wait 3");
		Assert.Equal(374.6f, list.anchoredPosition.y, 3);
		Run("drag List 0 -2000");
		Assert.Equal(0f, list.anchoredPosition.y);

		Run("Achievements ToggleShow");
		Assert.False(Active("View"));
		Assert.Equal(1, Printed("[sound] play paper_close volume 1"));
	}

	[Fact]
	public void AddAchievement_TicksTheTask_AddsAHeart_AndEveryThirdGivesTheNextGift() {
		Start();
		Run("Menu ToGame");
		var achievements = Sys<NordetorPtdAchievement>();
		var observer = new GiftObserver();
		achievements.AddGiftObserver(observer);

		// The same task is added twice but counts once, so the hearts read 1/3 and the unlock
		// sound plays a single time.
		Run("Achievements AddAchievement task_paint");
		Run("Achievements AddAchievement task_paint");
		Assert.Equal(new[] { false, true, false, false, false, false }, Cells.Select(x => x.GetChild(1).gameObject.activeSelf));
		Assert.Equal("1/3", Text("Hearts"));
		Assert.Equal("You completed a task!", Text("Message"));
		Assert.Equal(1, Printed("[sound] play unlock_achievement volume 1"));
		Assert.False(Active("Reward"));

		Run("Achievements AddAchievement task_cook");
		// The third distinct task fills the hearts: the count goes back to 0/3, the reward opens,
		// and the teddy gift is shown at 100 by 75 and reported to the observer.
		Run("Achievements AddAchievement task_water");
		Assert.Equal("0/3", Text("Hearts"));
		Assert.True(Active("Reward"));
		Image gift = Game.Find("Gift").GetComponent<Image>();
		Assert.Equal("gift_teddy", gift.sprite.name);
		Assert.Equal(new Vector2(100f, 75f), gift.rectTransform.sizeDelta);
		Assert.Equal(new[] { "gift_teddy" }, observer.m_gifts);
		Assert.True(achievements.HasObtainedGift("gift_teddy"));

		// After a second ToGame, three more tasks unlock the kite, but the test expects the
		// observer added earlier to hear only of the teddy.
		Run("Menu ToGame");
		foreach (string id in new[] { "task_bath", "task_shop", "task_sleep" }) {
			Run("Achievements AddAchievement " + id);
		}
		Assert.True(achievements.HasObtainedGift("gift_kite"));
		Assert.Equal(new[] { "gift_teddy" }, observer.m_gifts);
	}

	[Fact]
	public void AddAchievement_PastTheLastGift_GivesNoMore() {
		var achievements = Game.Engine.GetComponentInChildren<NordetorPtdAchievement>(true);
		// With three extra tasks, nine in all, the hearts fill three times, yet only the two gifts
		// are obtained and the kite stays on show.
		achievements.m_data.AddRange(new[] { "x1", "x2", "x3" }.Select(x => new AchievementData { Id = x }));
		Start();
		Run("Menu ToGame");
		foreach (AchievementData task in achievements.m_data) {
			Run("Achievements AddAchievement " + task.Id);
		}
		Assert.Equal("0/3", Text("Hearts"));
		Assert.Equal(new[] { "gift_teddy", "gift_kite" }, Game.Engine.GetComponentInChildren<NordetorPtdAchievement>(true).m_gifts.Select(x => x.m_id).Where(achievements.HasObtainedGift));
		Assert.Equal("gift_kite", Game.Find("Gift").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void CScrollable_ClampsToItsExtent_AndGlidesToRest() {
		var content = (RectTransform)new GameObject("content").transform;
		var scrollable = new CScrollable(content, SwipeAxis.Vertical, new Vector2(0f, 100f), 2f);
		scrollable.OnBeginScroll();
		// On the vertical axis a downward drag of -40 from 0 is held at 0, and the later drag of
		// 44 moves the content to 22, half the drag.
		scrollable.OnScroll(new Vector2(50f, -40f));
		Assert.Equal(0f, content.anchoredPosition.y);
		scrollable.OnScroll(new Vector2(0f, 44f));
		Assert.Equal(22f, content.anchoredPosition.y);
		scrollable.UpdateScroll(0.1f);
		scrollable.OnEndScroll();
		for (int i = 0; i < 100; ++i) {
			scrollable.UpdateScroll(0.1f);
		}
		// Once the drag ends, the content keeps gliding but stays inside its 0 to 100 extent, and
		// then comes to a stop so that a further update leaves it where it was.
		Assert.InRange(content.anchoredPosition.y, 23f, 99f);
		float rest = content.anchoredPosition.y;
		scrollable.UpdateScroll(0.1f);
		Assert.Equal(rest, content.anchoredPosition.y);
	}

	[Fact]
	public void CTweenChainer_PlaysByIdInOrder_AndFastForwards() {
		var group = new GameObject("group");
		CTween a = group.AddComponent<CTween>();
		a.m_id = "a";
		var child = new GameObject("child");
		child.transform.SetParent(group.transform);
		CTween b = child.AddComponent<CTween>();
		b.m_id = "b";
		group.SetActive(false);
		var chainer = new CTweenChainer();
		chainer.Add(group, true);

		int calls = 0;
		// Playing only b on the inactive group zeroes the child's scale and leaves the group's
		// alone; the scale is half grown after 0.15 seconds, and the tween is done with its
		// callback run once by 0.3.
		chainer.PlayExistingTween(new[] { "b" }, () => ++calls);
		Assert.True(chainer.IsPlaying);
		Assert.Equal(0f, child.transform.localScale.x);
		Assert.Equal(1f, group.transform.localScale.x);
		chainer.Update(0.15f);
		Assert.Equal(0.5f, child.transform.localScale.x, 3);
		chainer.Update(0.15f);
		Assert.False(chainer.IsPlaying);
		Assert.Equal(1, calls);

		chainer.PlayExistingAll();
		Assert.Equal(0f, group.transform.localScale.x);
		// After PlayExistingAll, 0.3 seconds leaves the child at scale 0 because it waits its turn
		// behind the group, and FastForward ends the chain with the child at full scale.
		chainer.Update(0.3f);
		Assert.Equal(0f, child.transform.localScale.x);
		chainer.FastForward();
		Assert.False(chainer.IsPlaying);
		Assert.Equal(1f, child.transform.localScale.x);
	}
}
