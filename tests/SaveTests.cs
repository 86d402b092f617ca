/*
 * Tests that the saved state survives a quit and a fresh process, and that a missing or blank save
 * starts with the defaults.
 */
using Dravatia.Pretend;
using Norvelix.Pretend;
using Norvelix.Serialization;
using System.IO;
using System.Linq;
using Xunit;

public class SaveTests : GameTest {
	[Fact]
	public void SavedState_ComesBackOnTheNextStart() {
		Start();
		Run("Languages SetLanguage ar");
		Run("Menu ToggleSound");
		Run("Menu ToGame");
		foreach (string id in new[] { "task_cook", "task_paint", "task_water" }) {
			Run("Achievements AddAchievement " + id);
		}
		// Quit comes before NewProcess, which rebuilds the game on the same Save folder so the
		// file written here is read back.
		Game.Quit();

		NewProcess();
		Start();
		// The saved sound setting shows at once: the menu music starts at volume 0 and SoundOff is
		// visible.
		Assert.Equal(1, Printed("[sound] play bg_kids_menu (loop) volume 0"));
		Assert.True(Active("SoundOff"));
		Assert.Equal(ArabicSupport.ArabicFixer.Fix("العب"), Text("Play"));
		Run("Menu ToGame");
		// Expects "0/3" hearts and no Reward panel after the three achievements, with the first
		// three rows' second child active and the rest inactive, and the gift obtained.
		Assert.Equal("0/3", Text("Hearts"));
		Assert.False(Active("Reward"));
		Assert.Equal(new[] { true, true, true, false, false, false }, Enumerable.Range(0, 6).Select(i => Game.Find("List").transform.GetChild(i).GetChild(1).gameObject.activeSelf));
		Assert.True(Sys<NordetorPtdAchievement>().HasObtainedGift("gift_teddy"));
	}

	[Fact]
	public void Persister_MissingOrEmptySave_StartsNew_AndKnowsItsProducts() {
		Start();
		PtdPersister persister = Sys<GamePersisters>().GetPersister<PtdPersister>();
		// With no save file the defaults are en, volume 1, no achievements and no product.
		Assert.Equal(("en", 1f, 0, false), (persister.Language, persister.SoundVolume, persister.Achievements.Count, persister.HasAnyProduct()));
		persister.SetProduct("a");
		Assert.True(persister.ProductExists("a"));
		Assert.False(persister.ProductExists("b"));
		Assert.True(persister.HasAnyProduct());

		Directory.CreateDirectory(Save);
		// A save holding only a space is treated like a missing one, and the game still starts in
		// English.
		File.WriteAllText(Path.Combine(Save, "PtdPersister.json"), " ");
		NewProcess();
		Start();
		Assert.False(Sys<GamePersisters>().GetPersister<PtdPersister>().HasAnyProduct());
		Assert.Equal("Play", Text("Play"));
	}
}
