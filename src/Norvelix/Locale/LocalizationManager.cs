/*
 * Loads one JSON string table per configured language from Resources and answers text lookups for
 * the current language, falling back to the "en" table. Setting Lang notifies the single
 * registered ILocaleListener, which a scene controller sets and OnChangeScene clears. InitSystem
 * must run before any lookup, because GetLocalizedText reads the tables it fills.
 */
using System.Collections.Generic;

namespace Norvelix.Locale
{

    [System.Serializable]
    public struct LocaleLangData
    {
        public string m_icon;
        public string m_code;
        public int m_order;
        public bool m_isVisible;
        public string m_name;
    }
}
namespace Norvelix.Locale {
	using Norvelix.Core;
	using Norvelix.Serialization;
	using UnityEngine;

	public class LocalizationManager : MonoBehaviour, ISystem {
		public LocaleLangData[] m_languages;

		private string m_lang;
		public string m_path = "locale";
		public string m_prefix = "locale_";
		private Dictionary<string, Dictionary<string, string>> m_localizedTexts = new Dictionary<string, Dictionary<string, string>>();
		private string m_defaultLanguage = "en";

		public virtual void InitSystem () {
			foreach (LocaleLangData langData in m_languages) {
				// For code "fr" with the default m_path and m_prefix, this loads the asset
				// "locale/locale_fr". Add throws if two entries share a code.
				TextAsset json = (TextAsset) Resources.Load(m_path + "/" + m_prefix + langData.m_code, typeof (TextAsset));
				var cj = new CJson ();
				Dictionary<string, string> localizedText = cj.Deserialize (json.text);
				m_localizedTexts.Add (langData.m_code, localizedText);
			}

		}

		public virtual void StartSystem (CavEngine gameEngine) { }

		public virtual void UpdateSystem (float dt) { }
		public virtual void OnChangeScene (int index) {
			Listener = null;
		}

        public virtual void Show(bool flag) { }

		public string Lang
        {
			set
            {
				this.m_lang = value;
				if(Listener != null)
                {
					Listener.OnChangeLanguage(this.m_lang);
				}
			}
			get => this.m_lang;
        }

		public ILocaleListener Listener { get; set; } 

		public string GetLocalizedText (string textId) {
			// Each of these returns NotFoundLocaleText: a null or empty id, a current language
			// with no loaded table, or an id missing from both tables. The fallback indexes the
			// "en" table directly, so "en" must be among m_languages.
			if (string.IsNullOrEmpty(textId)) return LocaleConstant.NotFoundLocaleText;

			if (m_localizedTexts.ContainsKey (this.Lang)) {
				if (m_localizedTexts[this.Lang].TryGetValue (textId, out string localizedText)) {
					return localizedText;
				}
				else if (m_localizedTexts[this.m_defaultLanguage].TryGetValue (textId, out localizedText)) {
					return localizedText;
				}
			}
			return LocaleConstant.NotFoundLocaleText;
		}
	}

}
