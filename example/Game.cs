// The host's part, which Unity plays in the real game (its stand-in is under stubs/): what the scenes hold,
// with their inspector values, the frames, and the player's clicks and drags. The tests build the game here.
using Dravatia.Pretend;
using Norvelix.Audio;
using Norvelix.Core;
using Norvelix.Generic;
using Norvelix.Locale;
using Norvelix.Monetization;
using Norvelix.Pretend;
using Norvelix.Serialization;
using Norvelix.Tween;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example {
	/// <summary>
	/// Acts as the engine's host. The constructor registers the store catalogue and the scene
	/// builders, loads Menu and builds the engine object. Start sends Awake, then Start, to every
	/// behaviour, and each Frame sends Update. Run, Find and Screen read and drive the objects of
	/// the engine and of the active scene.
	/// </summary>
	public class Game {
		/// <summary>
		/// One frame at 60 per second. Run's wait counts frames in steps of this, so "wait 0.5"
		/// runs about 30 frames plus the frame Run always adds.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		/// <summary>
		/// The achievement ids, in this order; BuildEngine gives the achievement panel one data
		/// entry per id.
		/// </summary>
		public static readonly string[] Tasks = { "task_cook", "task_paint", "task_water", "task_bath", "task_shop", "task_sleep" };

		/// <summary>
		/// Roots puts this object before the scene's roots, so Find and Screen always meet engine
		/// objects first.
		/// </summary>
		public GameObject Engine { get; private set; }

		/// <summary>Loads the menu scene and builds the engine's object in it; nothing runs before Start.</summary>
		public Game(string saveFolder) {
			// GamePersisters reads this path in InitSystem, which runs during Awake, so the folder
			// has to be set before Start.
			Application.persistentDataPath = saveFolder;
			// These two product ids are the ones the lock entries below use, so the store has a
			// description and price for each.
			UnityPurchasing.catalogue["pretend.unlock.all"] = new ProductMetadata { localizedDescription = "Unlock every room", localizedPriceString = "$2.99" };
			UnityPurchasing.catalogue["pretend.unlock.school"] = new ProductMetadata { localizedDescription = "Unlock the school", localizedPriceString = "$0.99" };
			// Each entry pairs a scene name with the action that builds its objects; the three
			// differ only in the title's text id.
			SceneManager.buildSettings.Add(new KeyValuePair<string, Action>("Menu", () => BuildScene("menu_title")));
			SceneManager.buildSettings.Add(new KeyValuePair<string, Action>("House", () => BuildScene("house_title")));
			SceneManager.buildSettings.Add(new KeyValuePair<string, Action>("Kitchen", () => BuildScene("kitchen_title")));
			// The menu is loaded before the engine exists. CavEngine subscribes to sceneLoaded
			// only in its Start, so it handles this first scene by calling OnSceneLoaded directly.
			SceneManager.LoadScene("Menu");
			// Building the object runs no behaviour code; nothing is sent until Start or Frame.
			Engine = BuildEngine();
		}

		public void Start() {
			// Awake goes to every behaviour before any Start, so CavEngine has called InitSystem
			// on all its systems before StartSystem reaches any of them.
			Send("Awake");
			Send("Start");
		}

		public void Frame() {
			// Set before Update, so CavEngine passes exactly 1/60 to each system and to the scene
			// starter.
			Time.deltaTime = FrameTime;
			Send("Update");
		}

		public void Quit() {
			// GamePersisters answers this by writing every persister it has loaded.
			Send("OnApplicationQuit");
		}

		/// <summary>
		/// Runs a line of input, then a frame: `object method [argument]` calls that public method as a button
		/// or a script would and answers what it returns; `drag object dx dy` is a swipe; `wait seconds` runs frames.
		/// </summary>
		public string Run(string line) {
			// Splits into at most three words, so the third word keeps its spaces. "drag List 10
			// -5" gives "drag", "List", "10 -5". A blank line leaves no words, and Program skips
			// those before calling.
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			string answer = null;
			if (words[0] == "wait") {
				// Invariant culture, so "0.5" parses the same in every locale.
				float seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
				for (float time = 0f; time < seconds; time += FrameTime) {
					Frame();
				}
			}
			else if (words[0] == "drag") {
				// The kept third word is split again into dx and dy, so both numbers must be
				// present.
				float[] delta = words[2].Split(' ').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
				Drag(Find(words[1]), new Vector2(delta[0], delta[1]));
			}
			else {
				// The third word, if there is one, becomes the single argument. Without it, only a
				// parameterless method matches.
				answer = Call(Find(words[0]), words[1], words.Length > 2 ? words[2] : null);
			}
			// Every line ends with one more frame. A drag therefore gets two frames, one inside
			// Drag and this one, and a wait gets its frames plus one.
			Frame();
			return answer;
		}

		public GameObject Find(string name) {
			foreach (GameObject root in Roots()) {
				// Passing true includes inactive objects, so the hidden reward group can still be
				// found and called. The first name match wins.
				foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) {
					if (t.gameObject.name == name) {
						return t.gameObject;
					}
				}
			}
			// Program prints this message as an error line.
			throw new ArgumentException("no object named " + name);
		}

		/// <summary>Each active object with its Text's text and its Image's sprite.</summary>
		public string Screen() {
			var screen = new StringBuilder();
			foreach (GameObject root in Roots()) {
				Draw(root, screen);
			}
			return screen.ToString();
		}

		/// <summary>
		/// Built again on each call, so a scene loaded since the last call is seen.
		/// </summary>
		private IEnumerable<GameObject> Roots() => new[] { Engine }.Concat(SceneManager.GetActiveScene().GetRootGameObjects());

		private static void Draw(GameObject obj, StringBuilder screen) {
			// Uses activeSelf, so one inactive object hides its whole subtree from the screen,
			// such as the Reward group and its Gift.
			if (!obj.activeSelf) {
				return;
			}
			if (null != obj.GetComponent<Text>()) {
				screen.AppendLine($"  {obj.name}: {obj.GetComponent<Text>().text}");
			}
			if (null != obj.GetComponent<Image>()) {
				// An image with no sprite prints as "[]". An object holding both a Text and an
				// Image gives two lines.
				screen.AppendLine($"  {obj.name}: [{obj.GetComponent<Image>().sprite?.name}]");
			}
			for (int i = 0; i < obj.transform.childCount; ++i) {
				Draw(obj.transform.GetChild(i).gameObject, screen);
			}
		}

		private static void Send(string message) {
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
				// Looks for a parameterless method with the message's name, public or not.
				// Behaviours without one are skipped by the null check.
				behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
			}
		}

		private static string Call(GameObject obj, string method, string argument) {
			// The argument count picks between overloads: 0 without an argument, 1 with one.
			int count = null == argument ? 0 : 1;
			foreach (MonoBehaviour component in obj.GetComponents<MonoBehaviour>()) {
				// GetMethods returns only public methods. The first component, and the first
				// method of the right name and parameter count, wins.
				MethodInfo info = component.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == count);
				if (null != info) {
					// Converts the text to the parameter's type, for example "2" to an int or
					// "0.5" to a float. A text that does not convert throws.
					object[] args = count == 0 ? null : new[] { Convert.ChangeType(argument, info.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
					object result = info.Invoke(component, args);
					// Void methods answer null; other results print in invariant culture, for
					// example True or 0.5. An exception from the method arrives wrapped, which is
					// why Program prints the inner message.
					return info.ReturnType == typeof(void) ? null : Convert.ToString(result, CultureInfo.InvariantCulture);
				}
			}
			throw new ArgumentException($"{obj.name} has no public {method} taking {count} argument(s)");
		}

		private void Drag(GameObject obj, Vector2 delta) {
			// The object must hold a component for each of the three drag handlers, as
			// CDragReceiver, added by CGestureHandler.SetDraggable, does.
			obj.GetComponent<IBeginDragHandler>().OnBeginDrag(new PointerEventData());
			obj.GetComponent<IDragHandler>().OnDrag(new PointerEventData { delta = delta });
			// A frame between OnDrag and OnEndDrag lets per-frame code see the drag while it is
			// still held. CScrollable, for one, turns the frame's move into a glide speed only
			// while scrolling.
			Frame();
			obj.GetComponent<IEndDragHandler>().OnEndDrag(new PointerEventData());
		}

		private static GameObject BuildEngine() {
			var engine = new GameObject("Engine");
			// CavEngine collects the ISystem components under this object in hierarchy order. The
			// order of the children built below is therefore the order in which those systems are
			// set up, started and updated, beginning with the persisters.
			engine.AddComponent<CavEngine>();
			Child(engine, "Persisters").AddComponent<GamePersisters>();

			GameObject languages = Child(engine, "Languages");
			languages.AddComponent<NordetorPtdLocale>().m_languages = new[] {
				new LocaleLangData { m_code = "en", m_name = "English", m_isVisible = true },
				new LocaleLangData { m_code = "ar", m_name = "Arabic", m_order = 1, m_isVisible = true },
			};
			Label(languages, "English", "English");
			Label(languages, "Arabic", "Arabic");

			GameObject audio = Child(engine, "Audio");
			audio.AddComponent<AudioSystem>();
			// Each clip has 44100 samples at 44100 Hz, so it lasts one second. PlaySound(name, 2)
			// then keeps its source for 3 seconds. Callers must use these exact names.
			Child(audio, "Sfx").AddComponent<SfxManager>().m_clips = new[] { "paper_open", "paper_close", "unlock_achievement", "bg_kids_menu", "bg_kids_gameplay" }
				.Select(x => AudioClip.Create(x, 44100, 1, 44100, false)).ToArray();

			GameObject ads = Child(engine, "Ads");
			ads.AddComponent<AdSystem>();
			Child(ads, "Interstitials").AddComponent<AdInterstitialManager>();
			Child(ads, "Rewards").AddComponent<AdRewardManager>();

			GameObject store = Child(engine, "Store");
			GameObject popup = Child(store, "StorePopup");
			NordetorPtdStoreView view = popup.AddComponent<NordetorPtdStoreView>();
			view.m_bg = popup.AddComponent<Image>();
			// The popup's three labels start empty.
			view.m_title = Label(popup, "PopupTitle", string.Empty);
			view.m_desc = Label(popup, "Description", string.Empty);
			view.m_price = Label(popup, "Price", string.Empty);
			store.AddComponent<StoreManager>().m_viewObj = popup;

			NordetorPtdSystem ptd = Child(engine, "PtdSystem").AddComponent<NordetorPtdSystem>();
			ptd.m_iapOn = true;
			// School is listed under both products.
			ptd.m_lockScenesProducts.Add(Locked("pretend.unlock.all", "Kitchen", "Garden", "School"));
			ptd.m_lockScenesProducts.Add(Locked("pretend.unlock.school", "School"));
			ptd.m_interstitialAdsFrequency = 3;
			ptd.m_kidozData = new KidozData { m_shouldLoad = true, m_publisherId = "5", m_securityToken = "token" };
			// The ad settings are struct fields, so their members can be set in place; a property
			// of struct type could not be assigned this way. Each kind gives its networks the
			// distinct show orders 0 to 3.
			ptd.m_interstitialKidoz.m_showOrder = 0;
			ptd.m_interstitialAdmob = new InterstitialAdmobData { m_shouldLoad = true, m_showOrder = 1, m_unitIdAndroid = "admob-interstitial" };
			ptd.m_interstitialFacebook = new InterstitialFBData { m_shouldLoad = true, m_showOrder = 2, m_placementIdAndroid = "fb-interstitial" };
			ptd.m_interstitialAppLovin = new InterstitialAppLovinData { m_shouldLoad = true, m_showOrder = 3, m_unitId = "applovin-key" };
			ptd.m_rewardFb = new RewardFBData { m_shouldLoad = true, m_showOrder = 0, m_placementIdAndroid = "fb-reward" };
			ptd.m_rewardUnity = new UnityAdData { m_shouldLoad = true, m_showOrder = 1, m_gameIdAndroid = "unity-game" };
			ptd.m_rewardAdmob = new RewardAdmobData { m_shouldLoad = true, m_showOrder = 2, m_unitIdAndroid = "admob-reward" };
			ptd.m_rewardKidoz.m_showOrder = 3;

			GameObject panel = Child(engine, "Achievements");
			// The panel is drawn at twice its size on x and y.
			panel.transform.localScale = new Vector3(2f, 2f, 1f);
			NordetorPtdAchievement achievements = panel.AddComponent<NordetorPtdAchievement>();
			achievements.m_data = Tasks.Select(x => new AchievementData { Id = x }).ToList();
			achievements.m_gifts = new[] {
				new SpriteData { m_id = "gift_teddy", m_sprite = new Sprite("gift_teddy", 200f, 150f) },
				new SpriteData { m_id = "gift_kite", m_sprite = new Sprite("gift_kite", 120f, 240f) },
			};
			achievements.m_hearts = new[] { "Heart1", "Heart2", "Heart3" }.Select(x => Picture(panel, x, "heart").gameObject).ToArray();
			achievements.m_txtHeart = Label(panel, "Hearts", string.Empty);
			achievements.m_view = Child(panel, "View");
			// The cell sits at View/List/Cell and serves as the template.
			GameObject cell = Child(Child(achievements.m_view, "List"), "Cell");
			achievements.m_templateCell = cell.AddComponent<NordetorPtdAchievementCell>();
			achievements.m_templateCell.m_txtDesc = Label(cell, "Task", string.Empty);
			achievements.m_templateCell.m_imgTick = Picture(cell, "Tick", "tick");
			achievements.m_groupReward = Tweened(Child(panel, "Reward"), "onshowreward");
			// The reward group starts inactive, so Screen omits it and its Gift.
			achievements.m_groupReward.SetActive(false);
			// The gift image starts with no sprite.
			achievements.m_imgReward = Picture(achievements.m_groupReward, "Gift", null);
			achievements.m_notif = Tweened(Child(panel, "Notification"), "onshownotif");
			achievements.m_txtNotif = Label(achievements.m_notif, "Message", string.Empty);
			return engine;
		}

		/// <summary>Each scene: its starter, the menu's buttons with the scene's title, and the labels' locale.</summary>
		private static void BuildScene(string titleId) {
			GameObject root = new GameObject("Scene");
			// CavEngine finds this starter among the scene's roots, and StartScene collects the
			// controllers under this root.
			root.AddComponent<CavSceneStarter>();
			GameObject obj = Child(root, "Menu");
			NordetorPtdMenu menu = obj.AddComponent<NordetorPtdMenu>();
			menu.m_defaultPlayScene = "House";
			// An empty array, not null.
			menu.m_storeBtns = new GameObject[0];
			LocaleLabel(obj, "Title", titleId);
			LocaleLabel(obj, "Play", "menu_play");
			LocaleLabel(obj, "MoreGames", "menu_more");
			menu.m_soundOffBtn = Picture(obj, "SoundOff", "btn_sound_off").gameObject;
			// The locale manager is given the whole scene root.
			Child(root, "LocaleScene").AddComponent<LocaleSceneManager>().m_root = root;
		}

		private static LockedStoreData Locked(string productId, params string[] scenes) {
			return new LockedStoreData {
				ProductData = new StoreProductData(productId, ProductType.NonConsumable),
				BgPopUp = new Sprite("popup_" + productId, 800f, 600f),
				LockedScenes = scenes.ToList(),
			};
		}

		private static GameObject Child(GameObject parent, string name) {
			var child = new GameObject(name);
			// Passing false keeps the child's local values, so it sits at its parent's origin
			// rather than keeping its world placement.
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		private static Text Label(GameObject parent, string name, string text) {
			Text label = Child(parent, name).AddComponent<Text>();
			label.text = text;
			return label;
		}

		private static void LocaleLabel(GameObject parent, string name, string textId) {
			Text label = Label(parent, name, string.Empty);
			// The label starts empty, and the LocaleText is given both the label and its text id.
			LocaleText locale = label.gameObject.AddComponent<LocaleText>();
			locale.m_text = label;
			locale.m_textId = textId;
		}

		private static Image Picture(GameObject parent, string name, string sprite) {
			Image image = Child(parent, name).AddComponent<Image>();
			// Every named sprite is 64 by 64; null gives an image with no sprite.
			image.sprite = null == sprite ? null : new Sprite(sprite, 64f, 64f);
			return image;
		}

		private static GameObject Tweened(GameObject obj, string id) {
			// The CTween keeps its defaults of 0 to 1 over 0.3 seconds. The same object is
			// returned, so the call can wrap Child.
			obj.AddComponent<CTween>().m_id = id;
			return obj;
		}
	}
}
