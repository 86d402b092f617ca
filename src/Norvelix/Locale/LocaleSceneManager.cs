/*
 * Fills every ILocaleText under m_root with text from the LocalizationManager, once at scene start
 * and again on each language change. StartSceneController gets the manager from the engine,
 * registers itself as its listener, collects the texts into a set and fills them. OnChangeLanguage
 * refills that same set.
 */
using System.Collections.Generic;
using UnityEngine;
using Norvelix.Core;

namespace Norvelix.Locale {

	public class LocaleSceneManager : MonoBehaviour, ISceneController, ILocaleListener {
		
		[Tooltip("the root gameobject to look up for the ILocaleText as well as ILocaleSceneListener from")]
		public GameObject m_root;

		private LocalizationManager m_localeManager;
		private HashSet<ILocaleText> m_localeTexts = new HashSet<ILocaleText>();

		public void Show(bool flag)
		{
			this.m_localeManager.Show(flag);
		}

        public void InitSceneController(ISceneStarter sceneStarter)
        {
            
        }

        public void StartSceneController(ISceneStarter sceneStarter)
        {
            this.m_localeManager = sceneStarter.Engine.GetSystem<LocalizationManager>();
            // Listener is a single slot, so this replaces any earlier listener. The manager clears
            // it again on scene change.
            this.m_localeManager.Listener = this;

			// Passing true includes inactive children, so texts on hidden panels are filled too.
			ILocaleText[] localeTexts = m_root.GetComponentsInChildren<ILocaleText>(true);
			foreach(ILocaleText localeText in localeTexts)
			{
				this.m_localeTexts.Add(localeText);
			}

			this.SetLocaleTexts();
        }

        public void UpdateSceneController(float dt)
        {
            
        }

        public void OnChangeLanguage(string langId)
        {
            this.SetLocaleTexts();
        }



		private void SetLocaleTexts()
		{
			foreach(ILocaleText localeText in this.m_localeTexts)
			{
				var localeStr = this.m_localeManager.GetLocalizedText(localeText.LocId);

                // Only when the current code equals "ar" is the string passed through ArabicFixer.
                // Other languages get the lookup result unchanged.
                if(StringExt.IsEqual(this.m_localeManager.Lang, "ar"))
                {
                    localeStr = ArabicSupport.ArabicFixer.Fix(localeStr);
                }

				localeText.LocText = localeStr;
			}
		}

	}
	
}
