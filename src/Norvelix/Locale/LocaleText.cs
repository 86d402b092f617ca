using UnityEngine;
using UnityEngine.UI;

namespace Norvelix.Locale
{
	public class LocaleText : MonoBehaviour, ILocaleText
	{
		public Text m_text;
		public string m_textId;

		public string LocId => this.m_textId;

		public string LocText {
			set {
				this.m_text.text = value;
			}

		}
#if UNITY_EDITOR
		void OnValidate()
		{
			m_text = gameObject.GetComponent<Text>();
			this.m_textId = m_textId == "" ? "LABEL" : m_textId;
		}
#endif
	}
}
