namespace Norvelix.Locale {
	/// <summary>
	/// A text shown in the current language, looked up by its id.
	/// </summary>
	public interface ILocaleText {
		string LocId { get; }
		string LocText { set; }
	}

	public interface ILocaleListener {
		void OnChangeLanguage(string langId);
	}

	public static class LocaleConstant {
		public const string NotFoundLocaleText = "[text not found]";
	}
}
