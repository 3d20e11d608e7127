using UnityEngine;
using Views;

public class Main : MonoBehaviour
{
	public const int levelsPerPage = 8;
	public static GameObject[] cars;
	LevelScreen levelScreen;
	GameScreen gameScreen;
	BaseScreen current;
	bool firstUpdate;
	dfControl loading;

	void Awake ()
	{
		// Main and its screens are made once and outlive LoadLevel.
		DontDestroyOnLoad (gameObject);
		cars = new GameObject[] { Resources.Load<GameObject> ("Prefabs/Car") };
		loading = ResourceLoader.Instantiate ("Views/Loading", gameObject, false).GetComponent<dfControl> ();
		levelScreen = new LevelScreen ();
		gameScreen = new GameScreen ();
		ShowLevels ();
	}

	void ShowLevels ()
	{
		Show (levelScreen.Init (Application.Quit, delegate(int level) {
			// "Levels" holds the highest open level, 1 when unset; clicks on higher levels are
			// ignored.
			if (level <= PlayerPrefs.GetInt ("Levels", 1)) {
				Play (level);
			}
		}));
	}

	void Play (int level)
	{
		Show (gameScreen.Init (level, 0, ShowLevels, delegate(int time, bool win) {
			// Only raises the open level, so replaying an earlier level never closes later ones.
			if (win && PlayerPrefs.GetInt ("Levels", 1) < level + 1) {
				PlayerPrefs.SetInt ("Levels", level + 1);
			}
		}, delegate {
			Play (level);
		}, delegate {
			if (level < Tracks.Total) {
				Play (level + 1);
			} else {
				ShowLevels ();
			}
		}));
	}

	void Show (BaseScreen screen)
	{
		if (current != null) {
			current.DeInit ();
			current.container.enabled = false;
		}
		current = screen;
		current.container.enabled = true;
		// FirstUpdate and hiding the loading view wait for the next Update.
		firstUpdate = true;
	}

	public void ShowLoading ()
	{
		loading.enabled = true;
	}

	void Update ()
	{
		if (firstUpdate) {
			firstUpdate = false;
			current.FirstUpdate ();
			loading.enabled = false;
		}
		current.Update ();
		// FixedUpdate runs once per Update here.
		current.FixedUpdate ();
		if (Input.GetKeyDown (KeyCode.Escape)) {
			current.BackClick ();
		}
	}
}
