/*
 * Shows level selection in pages of Main.levelsPerPage buttons. The constructor builds the buttons
 * once, and RefreshPage relabels, renames and locks them for the current page. Each button's click
 * passes its current name, parsed as the 1-based level number, to the callback from Init. Init
 * stores the callbacks, refreshes the page and loads the "Start" scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Views
{
	public class LevelScreen : BaseScreen
	{
		GameObject barn;
		Action<int> onLevelSelect;
		int currentPage;
		dfControl prevButton;
		dfControl nextButton;
		dfLabel title;

		List<dfPanel> buttons = new List<dfPanel> ();

		public LevelScreen ()
			: base ("LevelScreen")
		{
			var panel = container.Find<dfPanel> ("Panel");
			prevButton = container.Find ("Prev Car");
			nextButton = container.Find ("Next Car");
			title = container.Find<dfLabel> ("Challenges");

			prevButton.Click += delegate(dfControl control, dfMouseEventArgs @event) {
				currentPage--;
				RefreshPage ();
			};
			nextButton.Click += delegate(dfControl control, dfMouseEventArgs @event) {
				currentPage++;
				RefreshPage ();
			};

			// Buttons are first named 1..n. RefreshPage later renames them for the shown page.
			for (int i = 1; i <= Main.levelsPerPage; i++) {
				var button = ResourceLoader.Instantiate ("Views/Button", panel.gameObject, false).GetComponent<dfPanel> ();
				button.BackgroundSprite = "challange" + i;
				button.Find<dfLabel> ("Label").Text = i.ToString ();
				button.zindex = i;
				button.name = i.ToString ();
				button.Click += delegate(dfControl control, dfMouseEventArgs @event) {
					// The name is read at click time, so the renaming in RefreshPage changes which
					// level is selected.
					onLevelSelect (int.Parse (control.name));
				};
				buttons.Add (button);
			}
		}

		void RefreshPage ()
		{
			if (currentPage < 0) {
				currentPage = 0;
			}
			// Gives the index of the last page. With 60 levels and 12 per page it is 4, so pages
			// run from 0 to 4.
			int pages = Tracks.Total / Main.levelsPerPage - 1;
			if (currentPage > pages) {
				currentPage = pages;
			}

			prevButton.Opacity = currentPage == 0 ? 0.4f : 1;
			nextButton.Opacity = currentPage == pages ? 0.4f : 1;

			// Holds the count of unlocked levels, defaulting to 1. The 0-based level index is
			// compared against it, so a count of 3 unlocks levels 1 to 3.
			int opened = PlayerPrefs.GetInt ("Levels", 1);
			if (currentPage == pages + 1) {
				title.Text = "GOLDEN CHALLENGES";
				title.Color = new Color32 (255, 255, 70, 255);
			} else {
				title.Text = "CHALLENGES";
				title.Color = Color.white;
			}

			for (int i = 0; i < Main.levelsPerPage; i++) {
				// Gives a 0-based index. With 12 per page, the first button on page 1 is index 12
				// and shows "13".
				int level = i + Main.levelsPerPage * currentPage;
				buttons [i].Find<dfLabel> ("Label").Text = (level + 1).ToString ();
				buttons [i].name = (level + 1).ToString ();
				// The sprite uses the same absolute Model value that GameScreen uses to choose the
				// scene.
				buttons [i].BackgroundSprite = "challange" + Math.Abs (Tracks.Model [level]);
				if (currentPage == pages + 1) {
					buttons [i].BackgroundColor = new Color32 (255, 255, 0, 255);
				} else {
					buttons [i].BackgroundColor = Color.white;
				}
				// Locked buttons are dimmed and their number is hidden, but their click handler
				// remains attached.
				if (level < opened) {
					buttons [i].Opacity = 1;
					buttons [i].Find ("Label").enabled = true;
				} else {
					buttons [i].Opacity = 0.4f;
					buttons [i].Find ("Label").enabled = false;
				}
			}
		}

		public BaseScreen Init (Action onBack, Action<int> onLevelSelect)
		{
			BackClick = onBack;
			this.onLevelSelect = onLevelSelect;

			// The page is refreshed before the scene loads, so the buttons match the saved unlock
			// count.
			RefreshPage ();

			Settings.RenderSettingsBarn ();
			Application.LoadLevel ("Start");

			return this;
		}

		public override void DeInit ()
		{
			GameObject.Destroy (barn);
		}
	}
}
