/*
 * Runs a guessing game on a globe. Each round draws a list of roundLenght place indices, and the
 * player answers them one attempt at a time. The distance of each guess is subtracted from a
 * shared budget while points build up. RandomPlacesForOneRound fills the list and starts a JSON
 * stats string; CountLastDistance appends one shot per guess and posts the string when the round
 * or budget ends, and AddPoints scores the hit. GoToNextAttempt advances the attempt or round,
 * then WaitForDecision polls checkPhase until FinishCheckPhase or SuddenGameModeExit releases it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class GameController : MonoBehaviour {

	public GoogleAnalyticsV3 googleAnalytics;

	public GameObject FileLoader_go;
	public GameObject GUImanager_go;
	public GameObject Tracer_go;

	/// <summary>
	/// Indices into FileLoader.CityDataList for the current round. attempt indexes this list, so it
	/// must be filled before GetDataListIndex, CountLastDistance or AddPoints run.
	/// </summary>
	private List<int> OneRoundPlacesIndexList = new List<int>();

	/// <summary>
	/// Attempts per round. RandomPlacesForOneRound adds one first pick, roundLenght-2 loop picks
	/// and one final pick, so for values of 2 or more the list holds exactly this many.
	/// </summary>
	private int roundLenght = 5;
	/// <summary>
	/// Rounds per multiplier step in GetRoundNb_factor: with 3, rounds 1-3 score ×1, rounds 4-6
	/// score ×2, rounds 7-9 score ×3.
	/// </summary>
	private int roundMultiFactor = 3;

	private int attempt;
	private int roundNb = 1;


	private int gamePoints;

	/// <summary>
	/// Reset to 5 on expert difficulty or 10 otherwise at the first round; AddBordersCount raises
	/// it by one.
	/// </summary>
	public int bordersHighlightCount = 5;

	public bool recordBeated;

	/// <summary>
	/// Starting budget and also the cap that AddRoundAdditionalDist enforces on distLeft.
	/// </summary>
	private float distLimit = 10000.0f;
	/// <summary>
	/// Remaining budget; GoToNextAttempt ends the game once it is 0 or below.
	/// </summary>
	private float distLeft;
	private int roundAdditionalDist = 500;
	private float lastDistance;
	private int lastRingPoints;
	private int lastPlaceDiff;


	public bool gameModeOn;

	private Ray ray;
	private RaycastHit hit;
	/// <summary>
	/// Set by WaitForDecision and cleared by FinishCheckPhase; while it is true, the coroutine
	/// keeps waiting.
	/// </summary>
	public bool checkPhase;
	/// <summary>
	/// Set by SuddenGameModeExit to end the current wait early and suppress the game-over panel.
	/// </summary>
	private bool suddenExit;


	//stats data sent to the server
	public string stringToPPStats = string.Empty;


	// Use this for initialization
	void Start () {}

	// Update is called once per frame
	void Update () {}

	/// <summary>
	/// On firstRound it also resets the budget, round number, score, record flags and border count.
	/// The first picks come from GetRandCityDataListIndex(roundNb), and the last from
	/// GetHighestDiff_MostRarelySeenIndex is added as returned. Every pick is flagged through
	/// SetAlreadyChoosenB.
	/// </summary>
	public void RandomPlacesForOneRound(bool firstRound)
	{
		OneRoundPlacesIndexList.Clear ();

		GUImanager_go.GetComponent<GUImanager_script>().CreatePlacesListToChoose(firstRound);

		// Restarted every round with language and difficulty; CountLastDistance later adds the
		// shots and closes the array.
		stringToPPStats = "{\"lang\":\"" + GUImanager_go.GetComponent<GUImanager_script>().GetChoosenLangShort() +
				"\",\"exp\":\"" + GUImanager_go.GetComponent<GUImanager_script>().GetIntFromDiffExp().ToString() +
				"\",\"shots\":[";




		if (firstRound) {
			distLeft = distLimit;
			roundNb = 1;
			gamePoints = 0;
			recordBeated = false;
			FileLoader_go.GetComponent<FileLoader>().newRecordPanelDisplayed = false;

			if(GUImanager_go.GetComponent<GUImanager_script>().difficultyExpert){
				bordersHighlightCount = 5;
			}else{
				bordersHighlightCount = 10;
			}
			GUImanager_go.GetComponent<GUImanager_script>().UpdateBordersCountGUI();
			GUImanager_go.GetComponent<GUImanager_script>().ResetGUIDistLeftVal(distLimit);
			GUImanager_go.GetComponent<GUImanager_script>().ShowPanelForFewSeconds_Round(false);

		}

		int indexOfRand = FileLoader_go.GetComponent<FileLoader > ().GetRandCityDataListIndex (roundNb);

		OneRoundPlacesIndexList.Add (indexOfRand);
		FileLoader_go.GetComponent<FileLoader > ().SetAlreadyChoosenB (indexOfRand, true);


		// With roundLenght 5 this runs for i = 1..3, giving four random picks before the final
		// one.
		for (int i = 1; i < roundLenght-1; i++)
		{
			// Redraws until the index is not already in this round's list.
			while(OneRoundPlacesIndexList.Contains(indexOfRand)){

				indexOfRand = FileLoader_go.GetComponent<FileLoader > ().GetRandCityDataListIndex (roundNb);
			}

			OneRoundPlacesIndexList.Add (indexOfRand);
			FileLoader_go.GetComponent<FileLoader > ().SetAlreadyChoosenB (indexOfRand, true);
		}


		//last one with greatest diff and COUNT searched far in history 
		indexOfRand = FileLoader_go.GetComponent<FileLoader > ().GetHighestDiff_MostRarelySeenIndex ();
		OneRoundPlacesIndexList.Add (indexOfRand);
		FileLoader_go.GetComponent<FileLoader > ().SetAlreadyChoosenB (indexOfRand, true);

	}

	public float GetDistanceLimit()
	{
		return distLimit;
	}

	public void SetAttempt(int val)
	{
		attempt = val;
	}

	public int GetAttempt()
	{
		return attempt;
	}

	public int GetRoundLenght()
	{
		return roundLenght;
	}
	/// <summary>
	/// Ignored while swipeCamera3 is tracing. Otherwise suddenExit makes WaitForDecision stop
	/// without its follow-up and makes WaitFewSecondsBeforeGameOver skip the game-over panel.
	/// </summary>
	public void SuddenGameModeExit()
	{
		if (!Camera.main.GetComponent<swipeCamera3>().GetTracing())
		{
			suddenExit = true;

			FileLoader_go.GetComponent<FileLoader>().HidePointerPin();
			Camera.main.GetComponent<swipeCamera3>().HideHitPointer();

			GUImanager_go.GetComponent<GUImanager_script>().GoBackToCategoryPanel();
		}
	}


	public int GetDataListIndex()
	{
		return OneRoundPlacesIndexList[attempt];
	}

	/// <summary>
	/// Called after a scored guess. With budget left, it moves to the next attempt, or after the
	/// last one (attempt == roundLenght-1) builds a new round before incrementing roundNb, so the
	/// new picks use the old round number. With no budget left it shows place details and waits in
	/// game-over mode.
	/// </summary>
	public void GoToNextAttempt()
	{
		GUImanager_go.GetComponent<GUImanager_script>().UpdateDistanceLeftAndPoints(false);

		if(distLeft > 0)
		{
			if(attempt < roundLenght-1)
			{
				attempt += 1;
			}
			else
			{
				RandomPlacesForOneRound(false);
				SetAttempt(0);
				roundNb += 1;
			}

			FileLoader_go.GetComponent<FileLoader>().IncrementRoundsPlayed();

			StartCoroutine(WaitForDecision(true));
		}
		else
		{
			//end game
			GUImanager_go.GetComponent<GUImanager_script>().Set_showPlaceDatails(true);
			GUImanager_go.GetComponent<GUImanager_script>().ShowDataForHit(false);

			StartCoroutine(WaitForDecision(false));

		}

	}


	/// <summary>
	/// Removes the floored half of the budget: 7531 becomes 7531 - 3765 = 3766.
	/// </summary>
	public void Sub100km()
	{
		distLeft -= Mathf.FloorToInt(distLeft/2);

		GUImanager_go.GetComponent<GUImanager_script>().UpdateDistanceLeftAndPoints(true);
	}

	/// <summary>
	/// Adds 500 but never goes above distLimit: 9800 becomes 10000, not 10300.
	/// </summary>
	public void AddRoundAdditionalDist()
	{
		distLeft += roundAdditionalDist;

		if(distLeft > distLimit)
		{
			distLeft = distLimit;
		}

		GUImanager_go.GetComponent<GUImanager_script>().UpdateDistanceLeftAndPoints(true);
	}

	public void AddBordersCount()
	{
		bordersHighlightCount += 1;

		GUImanager_go.GetComponent<GUImanager_script>().UpdateBordersCountGUI();
	}

	//this is called once tracing still needed but dist and points already counted
	public void FinishCheckPhase()
	{
		// attempt is 0 at the first attempt of every round, not only at game start.
		if(attempt == 0)
		{
			//start of game - close round panel
			GUImanager_go.GetComponent<GUImanager_script>().DarkPanelNotNeeded(false);
			GUImanager_go.GetComponent<GUImanager_script>().ShowPanelForFewSeconds_Round(true);
		}

		checkPhase = false;
	}

	public int GetRoundAdditionalDist()
	{
		return roundAdditionalDist;
	}

	/// <summary>
	/// After the delay it hides the pin and hit pointer; the game-over panel is skipped if the
	/// player left in the meantime.
	/// </summary>
	private IEnumerator WaitFewSecondsBeforeGameOver(float sec)
	{

		yield return new WaitForSeconds(sec);

		FileLoader_go.GetComponent<FileLoader>().HidePointerPin();
		Camera.main.GetComponent<swipeCamera3>().HideHitPointer();

		if (!suddenExit)
		{
			GUImanager_go.GetComponent<GUImanager_script>().ShowPanelForFewSeconds_GameOver();
		}
		 

	}



	/// <summary>
	/// Common wait after each guess. It polls once per frame until FinishCheckPhase or
	/// SuddenGameModeExit ends it. After a normal finish it hides the pointers, and in next-attempt
	/// mode it switches the GUI back to the hit view.
	/// </summary>
	private IEnumerator WaitForDecision(bool nextAttempt)
	{
		checkPhase = true;
		// Cleared here so that an earlier exit does not end this new wait at once.
		suddenExit = false;

		if (!nextAttempt)
		{
			GUImanager_go.GetComponent<GUImanager_script>().SetPanelNONvisibleWithFade_PlayPanel();
			// Stopping by name only affects coroutines started by name, which is why the 3-second
			// timer is started with the string overload.
			StopCoroutine("WaitFewSecondsBeforeGameOver");
			StartCoroutine("WaitFewSecondsBeforeGameOver",3.0f);
		}



		while (checkPhase && !suddenExit) 
		{
			yield return null;
		}

		checkPhase = false;

		if (!suddenExit)
		{
			FileLoader_go.GetComponent<FileLoader>().HidePointerPin();
			Camera.main.GetComponent<swipeCamera3>().HideHitPointer();

			
			if (nextAttempt)
			{
				GUImanager_go.GetComponent<GUImanager_script>().Set_showPlaceDatails(false);
				GUImanager_go.GetComponent<GUImanager_script>().ShowDataForHit(true);
			}
		}
	}
		
	public bool IsGameMode()
	{
		return gameModeOn;
	}

	public void SetPlayMode(bool _val)
	{
		gameModeOn = _val;
	}

	/// <summary>
	/// Turns the angular error in degrees into kilometres along Earth's circumference: 90° gives
	/// 40076.734 × 0.25 ≈ 10019.18. It then updates the place's average and last-seen round and
	/// charges the budget.
	/// </summary>
	public void CountLastDistance(float _lastAngle)
	{
		lastDistance = 40076.734f * (_lastAngle / 360.0f);

		string pId = FileLoader_go.GetComponent<FileLoader>().CityDataList[OneRoundPlacesIndexList[attempt]].placeId;


		CalculateAvDistForThisPlace(lastDistance,pId);
		SetLastSeenInRoundNb(roundNb,pId);


		// Rounded to a whole number: 10000 - 10019.18 gives -19, which ends the game at the next
		// GoToNextAttempt.
		distLeft = Mathf.RoundToInt(distLeft-lastDistance);


		// Read after CalculateAvDistForThisPlace has incremented the count, so the value includes
		// this guess.
		string shotst = FileLoader_go.GetComponent<FileLoader>().PlacesDict[pId].GetShootCount().ToString();

		// Closes the shot object that swipeCamera3.StartTracing opened with its id, lat and lon.
		stringToPPStats = stringToPPStats + "\"dist\":"+ lastDistance.ToString(System.Globalization.CultureInfo.InvariantCulture) 
			+ ",\"shot\":" + shotst + "}";



		// The stats are posted either after the last attempt of a round or as soon as the budget
		// is used up; otherwise a comma is added to make room for the next shot.
		if (distLeft > 0) 
		{
			if(attempt < roundLenght-1)
			{
				stringToPPStats = stringToPPStats + ",";
			}
			else
			{
				stringToPPStats = stringToPPStats + "]}";
				PostStatsJSONToPP(stringToPPStats);
			}
		}
		else
		{
			stringToPPStats = stringToPPStats + "]}";
			PostStatsJSONToPP(stringToPPStats);
		}

	}

	/// <summary>
	/// Sends the JSON as a POST form field named json; the WWW request starts when it is
	/// constructed.
	/// </summary>
	private void PostStatsJSONToPP(string stringToPost)
	{
		
		string pURL = "http://en.stats-host.example/globe-master/stats/";

		WWWForm form = new WWWForm();
		form.AddField("json",stringToPost);
		WWW www = new WWW(pURL, form);
		Debug.Log("PP string=" + stringToPost);

	}


	private void CalculateAvDistForThisPlace(float _lastD, string _placeId)
	{
		FileLoader_go.GetComponent<FileLoader>().PlacesDict[_placeId].CalculateAvarageDistance(_lastD);
	}

	private void SetLastSeenInRoundNb(int _rNb, string _placeId)
	{
		FileLoader_go.GetComponent<FileLoader>().PlacesDict[_placeId].SetLastSeenInRound(_rNb);
	}

	public string GetLastDistanceString()
	{
		return lastDistance.ToString();
	}
	public float GetLastDistance()
	{
		return lastDistance;
	}

	public string GetDistanceLeftString()
	{
		return distLeft.ToString("0");

	}

	public float GetDistanceLeft()
	{
		return distLeft;
	}

	/// <summary>
	/// Score = round factor × ring points × place difficulty. For example, round 5 (factor 2) with
	/// 4 ring points and difficulty 3 adds 24. The running total then goes to
	/// WriteLastAndCheckRecord.
	/// </summary>
	public void AddPoints(int _points)
	{

		lastRingPoints = _points;
		lastPlaceDiff = FileLoader_go.GetComponent<FileLoader>().CityDataList[OneRoundPlacesIndexList[attempt]].difficulty;

		FileLoader_go.GetComponent<FileLoader>().AddPointToUsersNowTTPattern(_points,attempt, roundNb, OneRoundPlacesIndexList[attempt]);



		gamePoints += GetRoundNb_factor() * lastRingPoints * lastPlaceDiff;


		FileLoader_go.GetComponent<FileLoader>().WriteLastAndCheckRecord(gamePoints);
	}

	public int GetGamePoints()
	{
		return gamePoints;
	}

	/// <summary>
	/// Shows the same product that AddPoints added; the breakdown lines are filled only when the
	/// difficulty or the round factor differs from 1.
	/// </summary>
	public void ShowPoints()
	{
		Tracer_go.transform.Find ("Tracer/Sphere/Canvas_tracer/Text_points")
			.GetComponent<Text> ().text = "+"+(lastRingPoints * lastPlaceDiff * GetRoundNb_factor()).ToString ();

		if (lastPlaceDiff != 1 || GetRoundNb_factor() != 1) {
			Tracer_go.transform.Find ("Tracer/Sphere/Canvas_tracer/Text_pointsDet")
				.GetComponent<Text> ().text = lastRingPoints.ToString() + "\n× " + lastPlaceDiff.ToString ()
					+ "\n× " + GetRoundNb_factor().ToString();
			Tracer_go.transform.Find ("Tracer/Sphere/Canvas_tracer/Text_pointsDet2")
				.GetComponent<Text> ().text = " " + GUImanager_go.GetComponent<GUImanager_script>().GetFromMessageDict ("Accuracy")
				+ "\n " + GUImanager_go.GetComponent<GUImanager_script>().GetFromMessageDict ("Difficulty")
				+ "\n " + GUImanager_go.GetComponent<GUImanager_script>().GetFromMessageDict ("Round") + " " + roundNb.ToString();
		}

	}

	/// <summary>
	/// Round 4 gives floor(3/3) + 1 = 2; round 3 gives floor(2/3) + 1 = 1.
	/// </summary>
	public int GetRoundNb_factor()
	{
		return Mathf.FloorToInt((float)(roundNb - 1) / roundMultiFactor) + 1;
	}

	public int GetRoundNb()
	{
		return roundNb;
	}
	public int GetLastRingPoints()
	{
		return lastRingPoints;

	}
	public int GetLastPlaceDiff()
	{
		return lastPlaceDiff;
	}
}
