/*
 * Tests switching language through the selector, text lookup with its fallback, and the CJson
 * reader.
 */
using ArabicSupport;
using Norvelix.Locale;
using Norvelix.Serialization;
using Xunit;

public class LocaleTests : GameTest {
	[Fact]
	public void SetLanguage_ClosesTheSelectorAndShowsEveryLabelInThatLanguage() {
		Start();
		Run("LocaleScene Show true");
		Assert.True(Active("Languages"));

		// Choosing a language closes the selector. Arabic labels are compared through
		// ArabicFixer.Fix, since that is the form the labels hold. The title has no Arabic entry
		// and falls back to English.
		Run("Languages SetLanguage ar");
		Assert.False(Active("Languages"));
		Assert.Equal(ArabicFixer.Fix("العب"), Text("Play"));
		Assert.Equal(ArabicFixer.Fix("ألعاب أخرى"), Text("MoreGames"));
		Assert.Equal("Pretend Town", Text("Title"));

		Run("Languages SetLanguage en");
		Assert.Equal("Play", Text("Play"));
	}

	[Fact]
	public void GetLocalizedText_FallsBackToEnglish_ElseNotFound() {
		Start();
		LocalizationManager locale = Sys<LocalizationManager>();
		locale.Lang = "ar";
		Assert.Equal("Pretend Town", locale.GetLocalizedText("menu_title"));
		Assert.Equal("العب", locale.GetLocalizedText("menu_play"));
		// Both an empty key and an unknown key return NotFoundLocaleText.
		Assert.Equal(LocaleConstant.NotFoundLocaleText, locale.GetLocalizedText(""));
		Assert.Equal(LocaleConstant.NotFoundLocaleText, locale.GetLocalizedText("no_such_text"));
	}

	[Fact]
	public void CJson_ReadsAFlatObjectWithEscapes() {
		var texts = new CJson().Deserialize("{ \"a\": \"say \\\"hi\\\"\\n\\u0627\", \"b\": \"\" }");
		Assert.Equal("say \"hi\"\nا", texts["a"]);
		Assert.Equal("", texts["b"]);
	}
}
