using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WellaVik.BB
{
	[Serializable]
	public class Topper
	{
		public string t_name = string.Empty;
		public string t_score = string.Empty;
		public string t_uid = string.Empty;
	}

	/// <summary>
	/// Runs a game: the grid of bricks and pickups, the turns, save me, game over, pause and the
	/// saved game of each mode.
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		public static GameManager _obj;

		// Grid bounds: the walls' inner edges and the floor.
		public Vector2 leftXY;
		public Vector2 rightXY;
		public Vector2 topXY;
		public Vector2 bottomXY;
		public int columns = 7;
		public int rows = 9;
		public float topMargin = 1.2f;
		public float cellSize;

		public Transform grid;
		public GameObject[] brickPrefabs;
		public GameObject[] pickupPrefabs;
		public List<Transform> cells = new List<Transform> ();
		public List<GameObject> EndDestroyableObj = new List<GameObject> ();
		public int nTurn;
		int pendingBalls;
		int cellCounter;
		bool isSaveMeUsed;
		bool isFirstLanded;
		float landedX;

		public bool isGamePaused;
		public bool isMouseDown;
		public bool isFreshLogin;
		public bool updateShown;
		public bool showLeaderBoard;
		public bool isGameOverShown;
		public bool mainMenuSaveGame;
		public bool mainMenuSaveGameDone;

		public bool doCharge;
		public int coinChargeValue;
		public int[] coinCharges = { 0, 100, 200 };
		public int saveMeCoins = 50;
		public Text[] checkPointTexts;

		public Topper _topper = new Topper ();
		public List<string> appInstallList = new List<string> ();
		public int dotCounter;
		public string appId = string.Empty;

		public Sprite doubleBounce_Image;
		public Sprite[] SoundBtnArray;
		public GameObject IntroSndButton;
		public GameObject earnStarsButton;
		public GameObject pauseScreen;
		public GameObject confirmPopup;
		public GameObject exitPopup;

		void Awake ()
		{
			_obj = this;
			Rect screen = CameraTools.GetScreenRect ();
			cellSize = screen.width / columns;
			leftXY = new Vector2 (screen.xMin, 0);
			rightXY = new Vector2 (screen.xMax, 0);
			topXY = new Vector2 (0, screen.yMax - topMargin);
			bottomXY = new Vector2 (0, topXY.y - rows * cellSize);
		}

		void Start ()
		{
			UIManager._obj.PlayButtonClicked += StartGame;
			UIManager._obj.ReplayButtonClicked += ReplayGame;
			UIManager._obj.MainMenuButtonClicked += LeaveToMainMenu;
			UIManager._obj.ShowCurrentCoins ();
		}

		/// <summary>
		/// Mode 0's grid and turn keys have no suffix; the others end in "_<mode>".
		/// </summary>
		public static string Suffix (int mode)
		{
			return mode == 0 ? string.Empty : "_" + mode;
		}

		public int BestScore ()
		{
			return PlayerPrefs.GetInt ("BestScore_" + Utility._obj.modeSelected);
		}

		/// <summary>
		/// A new game, or the mode's saved game when one is marked.
		/// </summary>
		void StartGame ()
		{
			ClearGrid ();
			isGameOverShown = false;
			isSaveMeUsed = false;
			Utility._obj.currentScreen = "GameScreen";
			UIManager._obj.DisplayHUD (true);
			UIManager._obj.ResizeHUD ();
			UIManager._obj.SetModeTitle ();
			SoundManager._obj.PlayGameStartSound ();
			if (PlayerPrefs.GetInt ("IsSavedGameAvailable_" + Utility._obj.modeSelected) == 1) {
				SaveCurrentGame._obj.LoadSavedGame ();
				// A saved game keeps no ball count; every row brings one extra ball, so the turn
				// stands for it.
				Player._obj.ballCount = nTurn;
			} else {
				nTurn = 1;
				Player._obj.ballCount = 1;
				Player._obj.SetPositionX (0);
				AddNewRow ();
			}
			UpdateHUD ();
			UIManager._obj.HideHUDCurrentTopper ();
			ServerRequest._obj.GetCurrentTopper ();
		}

		void ReplayGame ()
		{
			UIManager._obj.DisplayGameOver (false);
			StartGame ();
		}

		void LeaveToMainMenu ()
		{
			if (mainMenuSaveGame) {
				SaveCurrentGame._obj.SaveGame ("saved", Player._obj.transform.position.x);
				PlayerPrefs.SetInt ("IsSavedGameAvailable_" + Utility._obj.modeSelected, 1);
			}
			mainMenuSaveGame = false;
			mainMenuSaveGameDone = false;
			ResetAll (false);
			isGameOverShown = false;
			UIManager._obj.DisplayGameOver (false);
			UIManager._obj.DisplayHUD (false);
			UIManager._obj.DisplayTitlecard (true);
		}

		/// <summary>
		/// Closes the pause layer and clears the board; a restart also drops the mode's saved game
		/// and starts anew.
		/// </summary>
		public void ResetAll (bool isRestart)
		{
			confirmPopup.SetActive (false);
			pauseScreen.SetActive (false);
			isGamePaused = false;
			Time.timeScale = 1;
			ClearGrid ();
			if (isRestart) {
				PlayerPrefs.SetInt ("IsSavedGameAvailable_" + Utility._obj.modeSelected, 0);
				StartGame ();
			}
		}

		void ClearGrid ()
		{
			Player._obj.ClearBalls ();
			foreach (Transform t in cells) {
				Destroy (t.gameObject);
			}
			cells.Clear ();
			EndDestroyableObj.Clear ();
			pendingBalls = 0;
			isFirstLanded = false;
		}

		void UpdateHUD ()
		{
			UIManager._obj.SetHUDCurrentScore (nTurn);
			UIManager._obj.SetHUDBestScore (Math.Max (nTurn, BestScore ()));
			UIManager._obj.SetHUDCoins (Utils.GetCoins ());
		}

		Vector3 CellPosition (int row, int col)
		{
			return new Vector3 (leftXY.x + (col + 0.5f) * cellSize, topXY.y - (row + 0.5f) * cellSize, 0);
		}

		/// <summary>
		/// Places a copy of the prefab on the grid and wires its pickup to the game. Bricks are
		/// named with a running number after an underscore.
		/// </summary>
		public GameObject Spawn (GameObject prefab, int row, int col)
		{
			GameObject obj = Instantiate (prefab, CellPosition (row, col), Quaternion.identity);
			obj.transform.SetParent (grid);
			obj.transform.position = CellPosition (row, col);
			dynamic script = obj.GetComponent<MonoBehaviour> ();
			script.rowIndex = row;
			script.colIndex = col;
			if (obj.GetComponent<Cell> ()) {
				obj.name += "_" + (cellCounter++);
				obj.transform.localScale = Vector3.one * (cellSize * 0.95f);
			} else {
				obj.transform.localScale = Vector3.one * (cellSize * 0.5f);
			}
			WirePickup (obj);
			cells.Add (obj.transform);
			return obj;
		}

		public GameObject PickupPrefab (string className)
		{
			return Array.Find (pickupPrefabs, p => p.name == className) ?? Array.Find (pickupPrefabs, p => p.name == className + "Ball");
		}

		void WirePickup (GameObject obj)
		{
			if (obj.GetComponent<AddBall> ()) {
				obj.GetComponent<AddBall> ().OnCollision += p => {
					pendingBalls++;
					cells.Remove (p.transform);
				};
			} else if (obj.GetComponent<AddCoin> ()) {
				obj.GetComponent<AddCoin> ().OnCollision += p => {
					Utils.AddCoins (int.Parse (p.transform.GetChild (0).GetComponent<TextMesh> ().text));
					cells.Remove (p.transform);
				};
			} else if (obj.GetComponent<AddHorizontalLaser> ()) {
				obj.GetComponent<AddHorizontalLaser> ().OnCollision += p => HitBricks (c => c.rowIndex == p.rowIndex);
			} else if (obj.GetComponent<AddVerticalLaser> ()) {
				obj.GetComponent<AddVerticalLaser> ().OnCollision += p => HitBricks (c => c.colIndex == p.colIndex);
			} else if (obj.GetComponent<AddRedirection> ()) {
				// The redirection and the skull play their sound only for a listener.
				obj.GetComponent<AddRedirection> ().OnCollision += p => { };
			} else if (obj.GetComponent<AddSkull> ()) {
				obj.GetComponent<AddSkull> ().OnCollision += p => { };
			}
		}

		/// <summary>
		/// A laser takes one hit off every brick on its line.
		/// </summary>
		void HitBricks (Predicate<Cell> onLine)
		{
			foreach (Transform t in cells.ToArray ()) {
				Cell cell = t.GetComponent<Cell> ();
				if (cell && onLine (cell)) {
					cell.BallHit (null);
				}
			}
		}

		/// <summary>
		/// The top row: one extra-ball pickup, sometimes one other pickup, and bricks that take
		/// as many hits as the turn number.
		/// </summary>
		void AddNewRow ()
		{
			int ballCol = UnityEngine.Random.Range (0, columns);
			int pickupCol = UnityEngine.Random.Range (0, 2) == 0 ? UnityEngine.Random.Range (0, columns) : -1;
			for (int col = 0; col < columns; col++) {
				if (col == ballCol) {
					Spawn (PickupPrefab ("AddBall"), 0, col);
				} else if (col == pickupCol) {
					Spawn (pickupPrefabs [UnityEngine.Random.Range (1, pickupPrefabs.Length)], 0, col);
				} else if (UnityEngine.Random.Range (0, 2) == 0) {
					GameObject brick = Spawn (brickPrefabs [UnityEngine.Random.Range (0, brickPrefabs.Length)], 0, col);
					brick.GetComponent<Cell> ().Count = nTurn;
				}
			}
		}

		public void OnBallLanded (Ball ball, string reason)
		{
			if (!ball.isTempBall && reason == "Floor" && !isFirstLanded) {
				isFirstLanded = true;
				landedX = ball.transform.position.x;
			}
			Player._obj.balls.Remove (ball);
			Destroy (ball.gameObject);
			CheckTurnEnd ();
		}

		public void CheckTurnEnd ()
		{
			if (Player._obj.isShooting && Player._obj.isLaunchDone && Player._obj.balls.Count == 0) {
				EndTurn ();
			}
		}

		/// <summary>
		/// Every ball has landed: the end-pickables hit this turn go, the rows move down, and a
		/// brick on the last row ends the game; otherwise a new row comes.
		/// </summary>
		void EndTurn ()
		{
			Player._obj.isShooting = false;
			isMouseDown = false;
			foreach (GameObject obj in EndDestroyableObj) {
				cells.Remove (obj.transform);
				Destroy (obj);
			}
			EndDestroyableObj.Clear ();
			cells.RemoveAll (t => t == null);
			if (isFirstLanded) {
				Player._obj.SetPositionX (landedX);
			}
			isFirstLanded = false;
			Player._obj.ballCount += pendingBalls;
			pendingBalls = 0;
			nTurn++;

			bool isLastRowReached = false;
			bool isAnyBrick = false;
			foreach (Transform t in cells.ToArray ()) {
				dynamic script = t.GetComponent<MonoBehaviour> ();
				script.rowIndex++;
				t.position = CellPosition (script.rowIndex, script.colIndex);
				if (t.GetComponent<Cell> ()) {
					isAnyBrick = true;
					isLastRowReached |= script.rowIndex >= rows - 1;
				} else if (script.rowIndex >= rows - 1) {
					cells.Remove (t);
					Destroy (t.gameObject);
				}
			}
			if (!isAnyBrick) {
				SoundManager._obj.PlayAllClearSound ();
			}
			UpdateHUD ();
			if (isLastRowReached) {
				OnLastRowReached ();
			} else {
				AddNewRow ();
			}
		}

		/// <summary>
		/// The save-me offer comes once a game; the second time the game is over.
		/// </summary>
		void OnLastRowReached ()
		{
			if (isSaveMeUsed) {
				ShowGameOverScreen ();
				return;
			}
			isSaveMeUsed = true;
			Utility._obj.currentScreen = "SaveMeScreen";
			SaveMeManager._obj.SaveMeScreen.gameObject.SetActive (true);
			CountDown._obj.StartCountDown ();
		}

		/// <summary>
		/// Coins or a watched video clear the three lowest rows of bricks and play goes on.
		/// </summary>
		public void ApplySaveMe (string type)
		{
			if (type == "coins") {
				if (Utils.GetCoins () < saveMeCoins) {
					ExternalParties._obj.ShowToastMessage ("No Enough Coins");
					ShowGameOverScreen ();
					return;
				}
				Utils.AddCoins (-saveMeCoins);
			}
			SaveMeManager._obj.SaveMeScreen.gameObject.SetActive (false);
			foreach (Transform t in cells.ToArray ()) {
				Cell cell = t.GetComponent<Cell> ();
				if (cell && cell.rowIndex >= rows - 3) {
					cells.Remove (t);
					Destroy (t.gameObject);
				}
			}
			Utility._obj.currentScreen = "GameScreen";
			AddNewRow ();
			UpdateHUD ();
		}

		public void ShowGameOverScreen ()
		{
			CountDown._obj.KillNumberTween ();
			SaveMeManager._obj.SaveMeScreen.gameObject.SetActive (false);
			Player._obj.ClearBalls ();
			isGameOverShown = true;
			int best = Math.Max (nTurn, BestScore ());
			PlayerPrefs.SetInt ("BestScore_" + Utility._obj.modeSelected, best);
			PlayerPrefs.SetInt ("IsSavedGameAvailable_" + Utility._obj.modeSelected, 0);
			SoundManager._obj.PlayGameOverSound ();
			UIManager._obj.DisplayHUD (false);
			UIManager._obj.SetGameOverCurrentScore (nTurn);
			UIManager._obj.SetGameOverBestScore (best);
			UIManager._obj.SetGameOverCoins (Utils.GetCoins ());
			UIManager._obj.SetGameOverEarnCoins (ExternalParties._obj.earnCoinsAmount);
			earnStarsButton.SetActive (IsEarnCoinsAvailable ());
			UIManager._obj.DisplayGameOver (true);
			ServerRequest._obj.UpdateCoinsToServer ();
		}

		/// <summary>
		/// Coins can be earned by video once a day, counted in the same shifted time that the
		/// last earning was stored in.
		/// </summary>
		bool IsEarnCoinsAvailable ()
		{
			DateTime last;
			return !DateTime.TryParse (PlayerPrefs.GetString ("EARNCOINS_LAST_DATE"), out last) || last.Date < DateTime.UtcNow.AddHours (-6.5).Date;
		}

		public void PauseGame ()
		{
			isGamePaused = true;
			Time.timeScale = 0;
			pauseScreen.SetActive (true);
			Utility._obj.currentScreen = "PauseScreen";
		}

		public void ResumeGame ()
		{
			isGamePaused = false;
			Time.timeScale = 1;
			pauseScreen.SetActive (false);
			Utility._obj.currentScreen = "GameScreen";
		}

		/// <summary>
		/// "reset" asks to restart, "mainMenu" asks whether to save before leaving.
		/// </summary>
		public void ShowResetConfirmPopup (string type)
		{
			confirmPopup.SetActive (true);
			confirmPopup.transform.Find ("reset").gameObject.SetActive (type == "reset");
			confirmPopup.transform.Find ("mainMenu").gameObject.SetActive (type == "mainMenu");
			Utility._obj.currentScreen = "ConfirmPopup";
		}

		public void HideResetConfirmPopup ()
		{
			confirmPopup.SetActive (false);
			Utility._obj.currentScreen = "PauseScreen";
		}

		public void ShowExitPopup ()
		{
			exitPopup.SetActive (true);
			Utility._obj.currentScreen = "ExitPopup";
		}

		public void HideExitPopup ()
		{
			exitPopup.SetActive (false);
			Utility._obj.currentScreen = "IntroScreen";
		}

		/// <summary>
		/// Each mode's button tells its saved checkpoint, or what it costs.
		/// </summary>
		public void ShowIntroCheckPointText ()
		{
			for (int mode = 0; mode < checkPointTexts.Length; mode++) {
				if (PlayerPrefs.GetInt ("IsSavedGameAvailable_" + mode) == 1) {
					checkPointTexts [mode].text = "CHECKPOINT : " + PlayerPrefs.GetInt ("SavedGameHighest" + Suffix (mode));
				} else {
					checkPointTexts [mode].text = coinCharges [mode] == 0 ? "FREE" : coinCharges [mode] + " COINS";
				}
			}
		}
	}
}
