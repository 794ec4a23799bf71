// The start: does the host's part that Unity does for the game. It builds the scenes from the game's
// components, reads typed commands as button presses and input, and runs a frame after each line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CompleteProject;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Each name is a track prefab, its Resources key after "Tracks/" and GameController's list;
	/// its index sets the start point, so Track5 (index 4) starts at x = 40.
	/// </summary>
	static string[] trackNames = { "Track1", "Track2", "Track3", "Track4", "Track5", "Track6" };
	static GameObject[] carPrefabs;

	public static void Main()
	{
		Load("logo");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Run(line);
		}
	}

	// Loads a scene as the game starts it, registering the scenes, prefabs and the AdsManager the first time.
	public static void Load(string scene)
	{
		// Scenes are never removed, so only the first call in a process builds the prefabs and
		// AdsManager; later loads, such as one per test, reuse them.
		if (SceneManager.scenes.Count == 0)
		{
			SceneManager.scenes["logo"] = Logo;
			SceneManager.scenes["menu"] = () => new GameObject("Menu").AddComponent<MenuController>();
			SceneManager.scenes["garage"] = Garage;
			SceneManager.scenes["game"] = Game;
			foreach (string name in trackNames)
			{
				GameObject track = Prefab(name);
				GameObject startPoint = Child("StartPoint", track.transform);
				// The prefab stays inactive and FindGameObjectWithTag skips inactive objects, so
				// only the start point of a track placed in the scene is found.
				startPoint.tag = "StartPoint";
				startPoint.transform.position = new Vector3(10f * Array.IndexOf(trackNames, name), 0f, 5f);
				startPoint.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
				Resources.assets["Tracks/" + name] = track;
			}
			carPrefabs = Enumerable.Range(0, 8).Select(i => Prefab("Car" + i)).ToArray();
			// It sits ahead of every scene object in Engine.objects, so its Awake, which sets
			// AdsManager.Instance, runs before theirs in the first frame.
			UnityEngine.Object.DontDestroyOnLoad(Child("AdsManager", null).AddComponent<AdsManager>().gameObject);
		}
		// The scene takes effect only in the Frame below, which unloads the old one, builds this
		// one and runs its first Awake, Start and Update.
		SceneManager.LoadScene(scene);
		Engine.Frame();
	}

	// Runs one typed command, then one frame; a line it cannot run is said and skipped.
	public static void Run(string line)
	{
		// A blank line leaves no words, so w[0] throws and the catch reports it.
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (w[0])
			{
				case "click":
					// Only components on active objects are found, so a button on a hidden panel
					// cannot be clicked.
					Component target = Engine.Live().First(c => c.GetType().Name == w[1]);
					// Public methods match by name and by the count of words after it, so setters
					// work too: "set_HandBrake true" picks the one-parameter set_HandBrake.
					MethodInfo method = target.GetType().GetMethods().First(m => m.Name == w[2] && m.GetParameters().Length == w.Length - 3);
					method.Invoke(target, method.GetParameters().Select((p, i) => Convert.ChangeType(w[3 + i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
					break;
				case "key":
					// Frame clears keysUp at its end, so a key counts only in the frame this
					// command runs.
					Input.keysUp.Add((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
					break;
				case "tilt":
					Input.acceleration = new Vector3(Number(w[1]), 0f, 0f);
					break;
				case "touch":
					// Each four numbers give one moved touch (x, y, dx, dy); the command word is
					// the remainder that w.Length / 4 drops, so 8 numbers make 2 touches.
					Input.touches = Enumerable.Range(0, w.Length / 4).Select(i => new Touch { phase = TouchPhase.Moved,
						position = new Vector2(Number(w[4 * i + 1]), Number(w[4 * i + 2])),
						deltaPosition = new Vector2(Number(w[4 * i + 3]), Number(w[4 * i + 4])) }).ToArray();
					break;
				case "frames":
					// With the frame every command ends with, "frames 60" runs 61 frames.
					for (int i = int.Parse(w[1]); i > 0; i--)
					{
						Engine.Frame();
					}
					break;
				case "show":
					Show();
					break;
				default:
					throw new ArgumentException("no such command");
			}
			Engine.Frame();
		}
		catch (Exception e)
		{
			// Reflection wraps a clicked method's exception, so the inner message is shown when
			// there is one.
			Console.WriteLine("Cannot run '" + line + "': " + (e.InnerException ?? e).Message);
		}
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static void Show()
	{
		Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
		foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
		{
			Text text = o.GetComponent<Text>();
			Image image = o.GetComponent<Image>();
			Console.WriteLine("  " + o.name + (text ? ": " + text.text : image ? ": " + image.color
				: o.GetComponent<Camera>() ? ": " + o.transform.position + " " + o.transform.eulerAngles : ""));
		}
	}

	static GameObject Child(string name, Transform parent, bool active = true)
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		o.SetActive(active);
		return o;
	}

	static Text Label(string name, Transform parent = null)
	{
		return Child(name, parent).AddComponent<Text>();
	}

	// A blank prefab: kept out of the scenes, inactive until a clone is placed.
	static GameObject Prefab(string name)
	{
		GameObject prefab = Child(name, null, false);
		UnityEngine.Object.DontDestroyOnLoad(prefab);
		return prefab;
	}

	static void Logo()
	{
		GameObject logo = Child("Logo", null);
		logo.AddComponent<Image>();
		logo.AddComponent<ScreenFader>().nextLevelName = "menu";
	}

	static void Garage()
	{
		GameObject garage = Child("Garage", null);
		GarageController controller = garage.AddComponent<GarageController>();
		GarageGUIController gui = garage.AddComponent<GarageGUIController>();
		garage.AddComponent<PlayerMoney>().preface = "$ ";
		garage.AddComponent<Purchaser>();
		controller.carsContainer = Child("Cars", null).transform;
		for (int i = 0; i < 8; i++)
		{
			CarLocked car = Child("Car" + i, controller.carsContainer).AddComponent<CarLocked>();
			car.carPrice = 1000 * i;
			car.carLocked = i > 0;
			// Integer division rounds toward zero: Car0 gives 1 + (-1)/3 = 1, Car1 to Car3 give 1,
			// Car4 to Car6 give 2 and Car7 gives 3.
			car.availableAtSeason = 1 + (i - 1) / 3;
		}
		controller.nextSceneName = "game";
		controller.prevSceneName = "menu";
		gui.moneyTxt = Label("MoneyTxt");
		gui.selectBtn = Child("SelectBtn", null);
		gui.selectLbl = Child("SelectLbl", null);
		gui.priceLbl = Label("PriceLbl").gameObject;
		gui.buyBtn = Child("BuyBtn", null);
		gui.lockIcon = Child("LockIcon", null);
		gui.lockSeasonLbl = Label("LockSeasonLbl").gameObject;
		gui.btnShop = Child("BtnShop", null);
		// The shop and the dialogs start hidden, so their components are neither woken nor
		// clickable until shown.
		gui.shop = Child("Shop", null, false);
		gui.dialogBuying = Child("DialogBuying", null, false);
		gui.dialogNoMoney = Child("DialogNoMoney", null, false);
		gui.dialogNoVideo = Child("DialogNoVideo", null, false);
		gui.dialogFreeCoins = Child("DialogFreeCoins", null, false);
		GameObject camera = Child("Camera", null);
		camera.transform.rotation = Quaternion.Euler(20f, 0f, 0f);
		camera.AddComponent<Camera>();
		MouseOrbitImproved orbit = camera.AddComponent<MouseOrbitImproved>();
		orbit.target = controller.carsContainer;
		orbit.pinchSpeed = 0.5f;
	}

	static void Game()
	{
		GameObject game = Child("Game", null);
		GameController controller = game.AddComponent<GameController>();
		game.AddComponent<PlayerMoney>();
		game.AddComponent<DriftManager>();
		game.AddComponent<InputManager>();
		controller.trackPrefabName = trackNames;
		controller.carPrefabs = carPrefabs;
		controller.btnPause = Child("BtnPause", null);
		controller.pnlPause = Child("PnlPause", null, false);
		controller.pnlFinish = Child("PnlFinish", null, false);
		// Parented to the hidden finish panel, so the label is active only while that panel is.
		controller.earnedMoneyText = Label("EarnedMoneyText", controller.pnlFinish.transform);
		controller.noVideoDialog = Child("NoVideoDialog", null);
	}
}
