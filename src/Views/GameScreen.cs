/*
 * Runs one race level. Init reads the level's start and end fractions, scene index and direction
 * from the Tracks tables, then loads that scene. FirstUpdate uses those values once the scene is
 * present: it spawns the player car, its camera and finish smoke, measures the path and places
 * obstacles, then starts Routine. Breaking an obstacle adds 100 to the score. When the car's
 * single lap ends, Finished compares the score with the level's required score and reports the
 * time and result through onComplete. GetPosDist and PositionOnPath depend on layer, length and
 * trackCollider, which FirstUpdate sets before putObstacles runs.
 */
using System.Collections;
using song;
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = System.Random;

namespace Views
{
	using com.beltelor.LORVARELGame;

	public class GameScreen : BaseScreen
	{
		Action onPlay;
		GameObject carGO;
		MegaShape shape;
		AutoCam autoCam;
		int totalLaps;
		int currentLap;
		dfControl finishedPanel;
		Action<int, bool> onComplete;
		Action onRestart;
		Action onNext;
		float startTime;
		dfLabel timeLabel;
		dfLabel completedLabel;
		dfControl rightPanel;
		dfControl leftPanel;
		MegaWalkLoftSmooth walk;
		dfLabel scoreLabel;
		dfLabel counterLabel;
		CarLogic playerCarLogic;
		GameObject aiCarGO;
		int level;
		bool aiFinished;
		dfControl nextButton;
		dfLabel placeLabel;
		int car;
		GameObject carCamera;
		/// <summary>
		/// True when the level's Tracks.Model entry is negative; FirstUpdate then reverses the
		/// path.
		/// </summary>
		bool reverse;
		bool finished;
		MeshCollider trackCollider;
		MegaShapeLoft loft;
		MegaLoftLayerSimple layer;
		/// <summary>
		/// Path length from CalcLength. GetPosDist divides distances by it to get the 0..1 fraction
		/// along the path.
		/// </summary>
		float length;
		Transform cam;
		int score;
		/// <summary>
		/// Start and end are fractions of the track. Tracks.StartEnd holds percentages, so 25
		/// becomes 0.25.
		/// </summary>
		float startPos;
		float endPos;
		float initialOffset = 0.7f;

		public GameScreen ()
			: base ("GameScreen")
		{
			finishedPanel = container.Find ("Finished Panel");
			nextButton = finishedPanel.Find ("Next");
			var replayButton = finishedPanel.Find ("Replay");
			// The handlers read onNext and onRestart when clicked, so the callbacks from the
			// latest Init apply without subscribing again.
			nextButton.Click += delegate(dfControl control, dfMouseEventArgs @event) {
				onNext ();
			};
			replayButton.Click += delegate(dfControl control, dfMouseEventArgs @event) {
				onRestart ();
			};
			timeLabel = container.Find<dfLabel> ("Time");
			completedLabel = container.Find<dfLabel> ("Completed Label");
			rightPanel = container.Find ("Right Panel");
			leftPanel = container.Find ("Left Panel");
			scoreLabel = rightPanel.Find<dfLabel> ("Speed");
			placeLabel = leftPanel.Find<dfLabel> ("Place");
			counterLabel = container.Find<dfLabel> ("Counter");
			container.Find ("Back 2").Click += delegate(dfControl control, dfMouseEventArgs @event) {
				BackClick ();
			};
		}

		/// <summary>
		/// Clears the finished flag, waits one frame, then signals the start with a sound, a
		/// vibration and "Go!" shown for one second. After that, each frame it shifts the player
		/// car into gear 1 while it is below gear 1 and CanChangeGear allows it. The loop ends once
		/// Finished sets finished.
		/// </summary>
		IEnumerator Routine ()
		{
			finished = false;
			counterLabel.Text = string.Empty;
			yield return null;

			Sounds.PlaySound ("timersound");
			AndroidVibrator.instance.vibrate (200);

			counterLabel.Text = "Go!";
			routines.RunAfter (1f, delegate { counterLabel.Text = string.Empty; });

			float lastGearStatus = 0;
			float lastCantChangeGear = Time.time;
			while (!finished) {
				if (playerCarLogic.CanChangeGear ()) {
					if (playerCarLogic.gear < 1) {
						playerCarLogic.GearUp ();
						lastGearStatus = Time.time;
					}
				} else {
					lastCantChangeGear = Time.time;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Levels are 1-based because every Tracks array is indexed with level - 1. The sign of the
		/// Model entry selects the direction, so an entry of -3 loads "Level_3" with the path
		/// reversed.
		/// </summary>
		public BaseScreen Init (int level, int car, Action onBack, Action<int, bool> onComplete, Action onRestart, Action onNext)
		{
			this.level = level;
			LevelEvent ("Started");
			nameSuffix = level.ToString ();
			BackClick = onBack;
			this.onComplete = onComplete;
			this.onRestart = onRestart;
			this.onNext = onNext;
			reverse = false;
			score = 0;
			startPos = Tracks.StartEnd [level - 1, 0] / 100f;
			endPos = Tracks.StartEnd [level - 1, 1] / 100f;
			int sceneIndex = Math.Abs (Tracks.Model [level - 1]);
			reverse = Tracks.Model [level - 1] < 0;

			this.car = car;

			rightPanel.enabled = true;
			leftPanel.enabled = true;
			finishedPanel.enabled = false;

			manager.ShowLoading ();
			// FirstUpdate later finds the Track-tagged object and the MegaShapeLoft in this loaded
			// scene.
			Application.LoadLevel ("Level_" + sceneIndex);
			return this;
		}

		void LevelEvent (string name)
		{
			LORVARELGame.instance.analytics.Event ("Level", level.ToString (), name);
		}

		public override void FirstUpdate ()
		{
			startTime = Time.time;
			aiFinished = false;
			// Adds a shadow prefab as a child of the car at a fixed local offset above the car's
			// origin.
			Action<GameObject> addShadow = delegate(GameObject carObj) {
				var shadow = ResourceLoader.Instantiate ("Prefabs/Car Shadow", carObj, false);
				shadow.transform.localPosition = new Vector3 (0, 1.81f, 0);
				shadow.transform.localScale = Vector3.one;
			};

			carGO = (GameObject)UnityEngine.Object.Instantiate (Main.cars [car]);
			carGO.transform.localScale = Vector3.one * 0.42f;
			addShadow (carGO);

			var trackGO = GameObject.FindGameObjectWithTag ("Track");
			trackCollider = trackGO.AddComponent<MeshCollider> ();
			loft = GameObject.FindObjectOfType<MegaShapeLoft> ();
			// Only the loft's renderer is hidden. The loft is still sampled for positions.
			loft.renderer.enabled = false;
			shape = loft.Layers [0].layerPath;
			if (reverse) {
				shape.Reverse (0);
			}

			// The player car runs at lateral position 0.6, which is also the middle obstacle lane.
			playerCarLogic = carGO.AddComponent<CarLogic> ();
			playerCarLogic.loft = loft;
			playerCarLogic.alpha = 0.6f;
			playerCarLogic.Finished = LapCompleted;
			playerCarLogic.meshCollider = trackCollider;
			playerCarLogic.startPos = startPos;
			playerCarLogic.endPos = endPos;
			// Start is called directly once the fields are set, so the car begins with this
			// level's loft, collider and bounds.
			playerCarLogic.Start ();
			carGO.AddComponent<UserCarControl> ();

			carCamera = ResourceLoader.Instantiate ("Prefabs/Car Camera");
			cam = carCamera.GetComponentInChildren<Camera> ().transform;
			autoCam = carCamera.GetComponent<AutoCam> ();
			autoCam.SetTarget (carGO.transform);

			// With one lap, the first LapCompleted call finds currentLap equal to totalLaps and
			// calls Finished. That call also raises currentLap to 2, so later calls do nothing.
			totalLaps = 1;
			currentLap = 1;

			// Two smoke effects mark the finish at endPos, at lateral positions 0.5 and 0.7.
			ResourceLoader.Instantiate ("Prefabs/finish_smoke_final", playerCarLogic.GetPosDist (endPos * playerCarLogic.length, 0.5f), Quaternion.identity);
			ResourceLoader.Instantiate ("Prefabs/finish_smoke_final", playerCarLogic.GetPosDist (endPos * playerCarLogic.length, 0.7f), Quaternion.identity);

			layer = loft.GetComponent<MegaLoftLayerSimple> ();
			// This must run before putObstacles, because GetPosDist divides by length.
			length = layer.layerPath.CalcLength ();

			Input.compensateSensors = true;

			putObstacles ();

			routines.Coroutine (Routine ());

		}

		private void putObstacles ()
		{
			// Levels 1 and 2 read rows of [gap, lane, repeats] from Tracks.Obstacles. Each gap is
			// added to a running distance and each row's repeats are placed 1 unit apart. For
			// example, a row {10, 2, 3} reached at distance 20 places obstacles at 30, 31 and 32
			// in lane 2.
			float startDist = startPos * length;
			if (level <= 2) {
				// Math.Min keeps the index inside the table if it has fewer rows than levels.
				var ob = Tracks.Obstacles [Math.Min (level - 1, Tracks.Obstacles.Length - 1)];
				var count = ob.GetLength (0);
				for (int i = 0; i < count; i++) {
					int repeats = (int)ob [i, 2];
					startDist += ob [i, 0];
					for (int r = 0; r < repeats; r++) {
						int lane = (int)ob [i, 1];
						float pos = r * 1f + startDist;
						putObstacle (pos, lane);
					}
				}
			} else {
				// The seed depends only on the level, so a level gets the same layout every time
				// it is played.
				var rnd = new Random (level * 121);
				int totalAdded = 0;
				float chance = 0.4f;
				if (level >= 6) {
					chance = 0.55f;
				}
				if (level >= 12) {
					chance = 0.7f;
				}
				if (level >= 18) {
					chance = 0.8f;
				}
				// There is one roll per unit of distance, with 5 units skipped at each end. On a
				// 200-unit path with start 0.1 and end 0.9, the span is 160, so i runs from 5 to
				// 154.
				for (int i = 5; i < (endPos - startPos) * this.length - 5; i++) {
					if (rnd.NextDouble () <= chance) {
						// Random.Next excludes its upper bound, so the lane is 1, 2 or 3.
						putObstacle (startDist + i, rnd.Next (1, 4));
						totalAdded++;
					}
				}
				// This overwrites the level's required score, which Finished reads. At chance 0.55
				// with 40 obstacles it is floor(22) * 100 = 2200. Levels 1 and 2 keep their table
				// value.
				Tracks.Required [level - 1] = Mathf.FloorToInt (chance * totalAdded) * 100;
			}
		}

		void putObstacle (float dist, int lane)
		{
			var o = UnityEngine.Object.Instantiate (Ref.inst.obstacle) as Transform;
			// Lanes map to lateral positions around 0.6: lane 1 is 0.55, lane 2 is 0.6 and lane 3
			// is 0.65.
			float alpha = (lane - 2) * 0.05f + 0.6f;
			PositionOnPath (o, dist, alpha);
			// The extra 90 degrees about Y is applied after the obstacle is aligned to the path.
			o.rotation *= Quaternion.Euler( 0, 90, 0 );

			o.GetComponentInChildren<BreakingBlock> ().onBreak = delegate {
				score += 100;
			};
		}

		private void LapCompleted ()
		{
			if (currentLap < totalLaps) {
				currentLap++;
			} else if (currentLap == totalLaps) {
				currentLap++;
				Finished ();
			}
		}

		/// <summary>
		/// Time is counted in hundredths of a second, so 42.347 s becomes 4235. The player wins
		/// when the score is at least the level's required score, which for levels above 2 is the
		/// value putObstacles wrote.
		/// </summary>
		public void Finished ()
		{
			finished = true;
			// Clearing the target stops the camera following the car.
			autoCam.SetTarget (null);

			rightPanel.enabled = false;
			leftPanel.enabled = false;
			finishedPanel.enabled = true;

			int time = Mathf.RoundToInt ((Time.time - startTime) * 100);
			int required = Tracks.Required [level - 1];
			bool win = score >= required;
			LevelEvent ("Finished");
			if (win) {
				Sounds.PlaySound ("cheer");
				LevelEvent ("Won");
			} else {
				Sounds.PlaySound ("boo");
				LevelEvent ("Lost");
			}
			timeLabel.Text = string.Format ("Score {0}\nNeed {1}", score, required);
			completedLabel.Text = win ? "You win!" : "You lose";
			// Next is offered only after a win. Replay stays available either way.
			nextButton.enabled = win;
			onComplete (time, win);
		}

		public override void DeInit ()
		{
		}

		public override void FixedUpdate ()
		{
		}

		public override void Update ()
		{
			scoreLabel.Text = score.ToString ();
			// The camera pulls back as the car speeds up. At speed 100 it sits at z = -0.8 * 1.25
			// = -1.0, and negative speeds are clamped so it stays at -0.8.
			cam.localPosition = new Vector3 (0, 0, -0.8f * (Mathf.Max (0, playerCarLogic.speed / 100f) * 0.25f + 1));
		}

		/// <summary>
		/// Returns true only on the frame the left mouse button or a touch goes down on the right
		/// half of the screen.
		/// </summary>
		bool ButtonDown ()
		{
			if (Input.GetMouseButtonDown (0)) {
				if (Input.mousePosition.x > (Screen.width / 2)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Samples the path at the point itself, a little across it (alpha + 0.01) and a little
		/// ahead of it (distance + 0.05). Their cross product gives a surface normal. The transform
		/// faces along the path with that normal as up, and it is pushed along the normal by
		/// offset.
		/// </summary>
		void PositionOnPath (Transform t, float distance, float alpha, float offset = 0)
		{
			var pos = GetPosDist (distance, alpha);
			var pos1 = GetPosDist (distance, alpha + 0.01f);
			var pos2 = GetPosDist (distance + 0.05f, alpha);
			var pos4 = GetPosDist (distance + 0.05f, alpha);
			var dir = (pos2 - pos).normalized;
			var dir2 = (pos4 - pos).normalized;
			var dir3 = (pos1 - pos).normalized;
			var normal = Vector3.Cross (dir, dir3);
			pos += normal * offset;
			var rot = Quaternion.LookRotation (dir2, normal);
			t.rotation = rot;
			t.position = pos;
		}

		/// <summary>
		/// Converts the distance to a path fraction and samples the loft at lateral position alpha
		/// in world space. It then casts a ray from 10 units above, up to 100 units down, against
		/// the track collider so the point lands on the track surface. If the ray misses, the
		/// sampled point is returned.
		/// </summary>
		public Vector3 GetPosDist (float dist, float alpha)
		{
			float fraction = dist / length;
			var pos = layer.transform.TransformPoint (layer.SampleSplines (loft, alpha, fraction));

			var ray = new Ray (pos + Vector3.up * 10, Vector3.down);
			RaycastHit hit;
			if (trackCollider.Raycast (ray, out hit, 100)) {
				return hit.point;
			}
			return pos;
		}
	}
}
