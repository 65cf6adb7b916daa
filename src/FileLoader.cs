/*
 * Holds the quiz's place data and player progress. Start builds a fixed theme table, loads saved
 * progress from PlayerPrefs, applies any unlocks, saves, and then parses the bundled data resource
 * into language, message, country and place dictionaries. Each place lives once in PlacesDict by
 * id, while PlacesLangDict groups each language's translated entries by theme name and difficulty;
 * globe pins belong to the shared PlaceData. For a game, Create_BOTTP_List fills CityDataList from
 * one theme's open levels, the GameController picks indexes into it, and SetPointerAlfa scores
 * each guess. Points wait per language in UsersNowTTPattern until WritePointsToAllowedTTPattern
 * moves them into AllowedTTPattern, where UnlockCategoriesIfNeeded spends them on levels and
 * SaveAllowedTTPattern persists them.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;  // Place this at the top of your file to use SimpleJSON API
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using System;


public class FileLoader : MonoBehaviour {

	public GameObject CityPinPRFB_simple;
	public GameObject CityPinPRFB_pointer;
	/// <summary>
	/// The single pointer pin in the scene, replaced each time CreateOnePointerPin runs; simple
	/// pins are kept on their PlaceData instead.
	/// </summary>
	GameObject       CityPin_pointer;

	/// <summary>
	/// World position of the pointer's CityPoint child, captured right after the pointer is rotated
	/// and returned by GetLastCityPointPosition.
	/// </summary>
	private Vector3 lastCityPinPosition;
	private int randomCityIndex;

	public GameObject GUImanager_go;
	public GameObject GameController_go;
	public GameObject Tracer_go;

	/// <summary>
	/// Set to true when the new-record panel is shown in WriteLastAndCheckRecord; nothing in this
	/// class sets it back to false.
	/// </summary>
	public bool newRecordPanelDisplayed;
	/// <summary>
	/// Pool for the current game, rebuilt by Create_BOTTP_List. Every index from
	/// GameController.GetDataListIndex or passed as CityDataListIndex points into this list, so an
	/// index taken before a rebuild may name a different entry afterwards.
	/// </summary>
	public List<PlaceLangData>	CityDataList = new List<PlaceLangData>();
	/// <summary>
	/// Maps each language short code to its value under "langs"; its keys also decide which
	/// top-level language nodes LoadJSONData reads.
	/// </summary>
	public Dictionary<string, string> LangsDict = new Dictionary<string, string>();
	/// <summary>
	/// Maps a message key to a map from language code to translated text; GetMessagesDictVal reads
	/// it.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> MessagesDict = 
		new Dictionary<string, Dictionary<string, string>>();
	/// <summary>
	/// Maps a language code to a map from country id to country name, filled the same way as
	/// MessagesDict.
	/// </summary>
	public Dictionary<string, Dictionary<string, string>> CountryNameDict = 
		new Dictionary<string, Dictionary<string, string>>();

	/// <summary>
	/// Every place by id, shared by all languages and themes. One PlaceData, with its one pin, shot
	/// count and seen history, serves an id however many themes list it.
	/// </summary>
	public Dictionary<string, PlaceData>
		PlacesDict = new Dictionary<string, PlaceData>();

	// for better performance, extra overhead for memor: theme-diff-List<PlaceLangData>
	public Dictionary<string, Dictionary<string, Dictionary<int, List<PlaceLangData>> >> 
		PlacesLangDict = new Dictionary<string,  Dictionary<string, Dictionary<int, List<PlaceLangData>>> >();

	/// <summary>
	/// Per language, the points earned in the current game for each theme icon, kept apart until
	/// WritePointsToAllowedTTPattern adds them to AllowedTTPattern and zeroes them.
	/// </summary>
	public Dictionary<string, Dictionary<string, ThemesTicks>> UsersNowTTPattern = 
		new Dictionary<string, Dictionary<string, ThemesTicks> >();
        // key - lang short (en), key - icon, value - object themestick theme-points


	public Dictionary<string, ThemesTicks> AllowedTTPattern = new Dictionary<string, ThemesTicks>();
	// key icon name-lock


	public Dictionary<string, Dictionary<string, int>> Last_Record_Dict = 
		new Dictionary<string, Dictionary<string, int>>(); 




	/// <summary>
	/// The order matters. Last_Record_Dict must hold every icon before LoadAllowedTTPattern writes
	/// into it, and unlocks run on the loaded values before saving. LoadJSONData runs last because
	/// it copies levels and tick tabs from AllowedTTPattern.
	/// </summary>
	void Start () {
        // ThemesTicks arguments are theme name, icon, tick tab, theme points, open level, level
        // limits and unlocking icon. In a tick tab, index 0 is visibility and index i is level i,
        // with 1 for open and 2 for locked. levelLimitsTab[i] is the number of points spent to go
        // from level i to i+1. The tick tabs set here are overwritten by LoadAllowedTTPattern.
        AllowedTTPattern.Add("icon-capitals", new ThemesTicks(
			"capitals", "icon-capitals", new int[] {1, 1, 2, 2, 2, 2, 2, 2, 2, 2, 2}, 0,
			1, new int[] {0, 	500, 500, 500, 750, 1000, 1250, 1500, 1500, 1500, 	999999}, string.Empty));
		AllowedTTPattern.Add("icon-cities", new ThemesTicks(
			"cities", "icon-cities", new int[] {
				1, 1,2, 2,2,2,2,2,2,2,2, 2,2,2,2,2,2,2,2,2,2}, 0,
			1, new int[] {0, 	500, 500, 500, 750, 1000, 1250, 1500, 1500, 1500, 
				1500, 1500, 1500, 1500, 1500, 1500, 1500, 1500, 1500, 1500, 	99999}, string.Empty));
		AllowedTTPattern.Add("icon-usa", new ThemesTicks(
			"usa", "icon-usa", new int[] {
				1, 1,2, 2,2,2,2,2,2,2,2           }, 0,
			1, new int[] {0, 	500, 750, 1000, 1250, 1500, 1500, 1500, 1500, 1500, 	999999}, string.Empty));
		AllowedTTPattern.Add("icon-football", new ThemesTicks(
			"football", "icon-football", new int[] {
				1, 1,2, 2,2,2,2,2,2,2,2           }, 0,
			1, new int[] {0, 	500, 750, 1000, 1250, 1500, 1500, 1500, 1500, 1500, 	999999}, string.Empty));
		// Starts hidden at level 0; the second loop of UnlockCategoriesIfNeeded reveals it once
		// icon-cities has level 10 open, the value held in levelLimitsTab[0].
		AllowedTTPattern.Add("icon-wars1945plus", new ThemesTicks(
			"wars1945plus", "icon-wars1945plus", new int[] {
				2,2,2,2,2,2          }, 0,
			0, new int[] {10,  500, 750, 1000, 1250,                   999999}, "icon-cities"));
		AllowedTTPattern.Add("icon-unesco", new ThemesTicks(
			"unesco", "icon-unesco", new int[] {
				1,1, 2,2,2,2,2,2,2,2,2}, 0,
			1, new int[] {0, 	500, 750, 1000, 1250, 1500, 1500, 1500, 1500, 1500, 	999999}, string.Empty));
		AllowedTTPattern.Add("icon-poi", new ThemesTicks(
			"poi", "icon-poi", new int[] {
				1, 1,2, 2,2,2,2,2,2,2,2}, 0,
			1, new int[] {0, 	500, 750, 1000, 1250, 1500, 1500, 1500, 1500, 1500, 	999999}, string.Empty));
		// Hidden the same way until icon-capitals reaches level 10, which is that theme's highest
		// level (tick tab length 11 minus one).
		AllowedTTPattern.Add("icon-mountains", new ThemesTicks(
			"mountains", "icon-mountains", new int[] {
				2,2,2,2,2,2,2,2,2,2,2}, 0,
			0, new int[] {10, 	500, 750, 1000, 1250, 1500, 1500, 1500, 1500, 1500, 	999999}, "icon-capitals"));

        // Every icon starts with a record score and a last score of 0; LoadAllowedTTPattern then
        // overwrites both from PlayerPrefs.
        foreach (KeyValuePair<string, ThemesTicks> item in AllowedTTPattern) {
			Dictionary<string, int> temp = new Dictionary<string, int>();
			temp.Add("recordScore", 0);
			temp.Add("lastScore", 0);
			Last_Record_Dict.Add(item.Key, temp);
		}


		LoadAllowedTTPattern();

		// The session round counter is stored in PlayerPrefs, so it is zeroed at every start while
		// the all-time counter keeps growing.
		ResetRoundsPlayed_session();

		UnlockCategoriesIfNeeded();
		SaveAllowedTTPattern();

        LoadJSONData();


    }




	void Update () {

    }



	// ------------------ PLACEDATA
	//========= PIN

	public void HideAllSimplePins () {
        // Only places with an active pin are hidden; places with no pin are skipped, so this also
        // works before any pins exist.
        foreach (KeyValuePair<string, PlaceData> item in PlacesDict) {
            if (item.Value.placePin != null && item.Value.placePin.activeSelf) {
                item.Value.PinVisible(false);
            }
        }
    }

     /// <summary>
     /// Shows the pins of one theme icon in the chosen language and repaints them from that theme's
     /// tick tab. Only places that already have a pin are touched, so CreateAllSimplePins must have
     /// run for this language first.
     /// </summary>
     public void UnhideOneCategorySimplePins (string _catName) {
        string choosenLangShort = GUImanager_go.GetComponent<GUImanager_script>().GetChoosenLangShort();

        foreach (KeyValuePair<string, Dictionary<int, List<PlaceLangData>> > themeDict
                in PlacesLangDict[choosenLangShort]) {
            foreach (KeyValuePair<int, List<PlaceLangData> > diffList in PlacesLangDict[choosenLangShort][themeDict.Key]) {
                foreach (PlaceLangData one_CityData in PlacesLangDict[choosenLangShort][themeDict.Key][diffList.Key]) {
                    // The match is made on the icon, while the loops walk theme names, so every
                    // theme and difficulty list is scanned.
                    if (one_CityData.themesIcon == _catName) { 
                        if (PlacesDict[one_CityData.placeId].placePin != null) { 
                            SetSimplePinColorAndShape(one_CityData);
                            PlacesDict[one_CityData.placeId].PinVisible(true);
                        }
                    }
                }
            }
        }
    }
    
     /// <summary>
     /// Repaints the stats colour of one theme's pins by comparing each place's difficulty with the
     /// theme's open level in AllowedTTPattern.
     /// </summary>
     public void UpdateOneCategorySimplePinsColor (string _catName) {
        string choosenLangShort = GUImanager_go.GetComponent<GUImanager_script>().GetChoosenLangShort();

        foreach (KeyValuePair<string, Dictionary<int, List<PlaceLangData>> > themeDict
                in PlacesLangDict[choosenLangShort]) {
            foreach (KeyValuePair<int, List<PlaceLangData> > diffList in PlacesLangDict[choosenLangShort][themeDict.Key]) {
                foreach (PlaceLangData one_CityData in PlacesLangDict[choosenLangShort][themeDict.Key][diffList.Key]) {
                    if (one_CityData.themesIcon == _catName) { 
                        if (PlacesDict[one_CityData.placeId].placePin != null) { 
                            SetSimplePinStatsColor(one_CityData, AllowedTTPattern[one_CityData.themesIcon].levelOpen);
                        }
                    }
                }
            }
        }
    }


	public int GetListCount() { return CityDataList.Count; }

	
	/// <summary>
	/// Builds one column of newline-separated text in CityDataList order, so the columns line up
	/// row by row. A value of 1 gives names with country ids, 2 gives shot counts, and any other
	/// value gives the rounded average shot distance.
	/// </summary>
	public string GetStatsData(int _val) {
		string transferString = string.Empty;

		if (_val == 1) {  // nazwy miast
			for (int i=0; i<CityDataList.Count; i++) {
				// A name longer than 30 characters keeps its first 30 and gets "..." once, at j ==
				// 30. A 35-character name gives 30 characters plus "...", while a 30-character
				// name is copied whole.
				for (int j=0; j<CityDataList[i].cityName.Length; j++) {
					if (j<30) {
						transferString += CityDataList[i].cityName[j];
					}
					if (j==30) transferString+="...";
				}
				transferString += " (" + PlacesDict[CityDataList[i].placeId].countryId + ") \n";
			}
			return transferString;
        }
		if (_val == 2) {  // ilosc nakluc
			for (int i=0; i<CityDataList.Count; i++) {
				transferString += PlacesDict[CityDataList[i].placeId].GetShootCount().ToString() + "\n";
			}
			return transferString;
		}

		for (int i = 0; i < CityDataList.Count; i++) {
			// A place that has never been shot shows "-" instead of an average.
			if (PlacesDict[CityDataList[i].placeId].GetShootCount() == 0 ) {
				transferString += "-\n";
			}
			else {
				transferString += Mathf.RoundToInt(PlacesDict[CityDataList[i].placeId].GetShootAvDist()).ToString() + "\n";
			}
		}

		return transferString;
	}



	//====  CUSTOM PINS

	public void UpdateColorAndScale(string _theme, int _diff) { // kolor i skala pinezek
		// Repaints the pins of one theme name and difficulty in the chosen language. That
		// difficulty key must exist in PlacesLangDict, or the lookup throws.
		string choosenLangShort = GUImanager_go.GetComponent<GUImanager_script>().GetChoosenLangShort();

		foreach (PlaceLangData one_CityData in PlacesLangDict[choosenLangShort][_theme][_diff]) {
			SetSimplePinColorAndShape(one_CityData);
		}
	}


	/// <summary>
	/// The colour value is the theme's tick at the place's difficulty, so a difficulty-3 place in a
	/// theme whose tickTab[3] is 2 gets colour value 2. The difficulty must be smaller than the
	/// tick tab length.
	/// </summary>
	public void SetSimplePinColorAndShape(PlaceLangData _placeLD) {
		int tickTabVal =  AllowedTTPattern[_placeLD.themesIcon].tickTab[_placeLD.difficulty];
		PlacesDict[_placeLD.placeId].SetSimplePinColor(tickTabVal);
	}

	public void SetSimplePinStatsColor(PlaceLangData _placeLD, int _levelOpen) {
		bool statsCool = false;
		// A place counts as open when its difficulty is at most the open level. With levelOpen 3,
		// difficulties 1 to 3 give true and 4 gives false.
		if (_levelOpen >= _placeLD.difficulty) {
			statsCool = true;
		}
		PlacesDict[_placeLD.placeId].SetStatsColor(statsCool);
	}


	public void DeleteOneSimplePin(PlaceLangData _placeLD) {
		PlacesDict[_placeLD.placeId].DestroyPin();
	}
 

	/// <summary>
	/// The pin is spawned at the origin and placed on the globe only by rotation from its latitude
	/// and longitude. It is then deactivated until its category is shown.
	/// </summary>
	public void CreateOneSimplePin(PlaceLangData _placeLD) {
		GameObject simplePingo = (GameObject)Instantiate(CityPinPRFB_simple, new Vector3(0, 0, 0), Quaternion.identity);
		simplePingo.transform.localPosition = Vector3.zero;
		simplePingo.name = "SimplePin_" + _placeLD.cityName;

		PlacesDict[_placeLD.placeId].AddPin(simplePingo);
		
		float x_rot_param = GetRotxFromCoordLati(PlacesDict[_placeLD.placeId].latitude);
		float y_rot_param = GetRotyFromCoordLong(PlacesDict[_placeLD.placeId].longitude);
		PlacesDict[_placeLD.placeId].placePin.transform.eulerAngles = new Vector3(x_rot_param, y_rot_param, 0);

		PlacesDict[_placeLD.placeId].DisactivatePin();

	}



	//=== Pointer

	public void CreateOnePointerPin(PlaceLangData _placeLD) {
		// Only one pointer exists at a time, so the previous one is destroyed before the new one
		// is made.
		Destroy(CityPin_pointer);
		CityPin_pointer = (GameObject)Instantiate(CityPinPRFB_pointer, new Vector3(0, 0, 0), Quaternion.identity);
		CityPin_pointer.transform.localPosition = Vector3.zero;
		CityPin_pointer.name = "PointerPin_" + _placeLD.cityName;

		float x_rot_param = GetRotxFromCoordLati(PlacesDict[_placeLD.placeId].latitude);
		float y_rot_param = GetRotyFromCoordLong(PlacesDict[_placeLD.placeId].longitude);
		CityPin_pointer.transform.eulerAngles = new Vector3(x_rot_param, y_rot_param, 0);

		// Read after the rotation is set, so the cached point is this round's place position on
		// the globe.
		lastCityPinPosition = CityPin_pointer.transform.Find("CityPoint").position;
	}


	/// <summary>
	/// Expects CreateOnePointerPin to have run; unlike HidePointerPin, it does not check for a
	/// missing pointer.
	/// </summary>
	public void ShowPointerPin() {
		CityPin_pointer.transform.Find("CityPoint/hitpoint").gameObject.SetActive(true);
		CityPin_pointer.transform.Find("CityPoint/hitpointHead").gameObject.SetActive(true);

		CityPin_pointer.GetComponent<PlacePointerController>().ShowRings();
	}

	public void HidePointerPin() {
		// The null check lets this run before any pointer exists. It also clears the tracer's pins
		// and lines.
		if (CityPin_pointer != null) {
			CityPin_pointer.GetComponent<PlacePointerController>().HideRings();
			CityPin_pointer.transform.Find("CityPoint/hitpoint").gameObject.SetActive(false);
			CityPin_pointer.transform.Find("CityPoint/hitpointHead").gameObject.SetActive(false);
			Tracer_go.GetComponent<Tracer_script>().DestroyPinsAndLines();
		}
	}
	

	/// <summary>
	/// Turns the guess distance alfa into points and a hit ring. Bands are checked from the
	/// smallest up, so alfa 5.0 fails 1.125 and 2.25, passes 6.75, shows ring 1 and adds 4 points.
	/// Below 1.125 gives ring 5 and 20 points; 20.25 or more gives ring 10 and 0 points.
	/// </summary>
	public void SetPointerAlfa(float alfa) {
		int ringIndex;
		// The multiplier is fixed at 1 here, so each band adds exactly the number written beside
		// it.
		int bonus = 1;

		if (alfa < 1.125f)
		{
			ringIndex = 5;
			GameController_go.GetComponent<GameController>().AddPoints(20*bonus);
		}
		else if (alfa < 2.25f) 
		{
			ringIndex = 0;
			GameController_go.GetComponent<GameController>().AddPoints(10*bonus);
		}
		else if (alfa < 6.75f) 
		{
			ringIndex = 1;
			GameController_go.GetComponent<GameController>().AddPoints(4*bonus);
		}
		else if (alfa < 11.25f) 
		{
			ringIndex = 2;
			GameController_go.GetComponent<GameController>().AddPoints(3*bonus);
		}
		else if (alfa < 15.75f) 
		{
			ringIndex = 3;
			GameController_go.GetComponent<GameController>().AddPoints(2*bonus);
		}
		else if (alfa < 20.25f)
		{
			ringIndex = 4;
			GameController_go.GetComponent<GameController>().AddPoints(1*bonus);
		}
		else {
			ringIndex = 10;
			GameController_go.GetComponent<GameController>().AddPoints(0);
		}
		// The ring is set on the current pointer, so CreateOnePointerPin must run before a guess
		// is scored.
		CityPin_pointer.GetComponent<PlacePointerController>().SetHitRing(ringIndex);
	}


	public Vector3 GetLastCityPointPosition() {
		return lastCityPinPosition;
	}



	//======= COMMON FUNCTIONS

	public PlaceData GetRandomPlaceData() { //uzywane do generowania lini
		// Uses the GameController's current index into CityDataList and returns the shared
		// PlaceData of the entry being played.
		return PlacesDict[CityDataList[GameController_go.GetComponent<GameController>().GetDataListIndex()].placeId];
	}

	/// <summary>
	/// Creates pins for every place of the chosen language. The null check means a place listed in
	/// several themes or difficulties gets only one pin.
	/// </summary>
	public void CreateAllSimplePins() {
		string choosenLangShort = GUImanager_go.GetComponent<GUImanager_script>().GetChoosenLangShort();

		foreach (KeyValuePair<string, Dictionary<int, List<PlaceLangData>> > themeDict
				in PlacesLangDict[choosenLangShort]) {
			foreach (KeyValuePair<int, List<PlaceLangData> > diffList in PlacesLangDict[choosenLangShort][themeDict.Key]) {
				foreach (PlaceLangData one_CityData in PlacesLangDict[choosenLangShort][themeDict.Key][diffList.Key]) {
					if (PlacesDict[one_CityData.placeId].placePin == null) {  // checking allready created
						CreateOneSimplePin(one_CityData);
					}
				}
			}
		}
	}



	/// <summary>
	/// Walks the language passed in rather than the chosen one, so the pins of the language being
	/// left can be removed. The pin check skips places already cleared through another list.
	/// </summary>
	public void DeleteAllSimplePins(string _prevLang) {

		foreach (KeyValuePair<string, Dictionary<int, List<PlaceLangData>> > themeDict
				in PlacesLangDict[_prevLang]) {
			foreach (KeyValuePair<int, List<PlaceLangData>> diffList in PlacesLangDict[_prevLang][themeDict.Key]) {
				foreach (PlaceLangData one_CityData in PlacesLangDict[_prevLang][themeDict.Key][diffList.Key]) {
					if (PlacesDict[one_CityData.placeId].placePin != null) {  // check if available
						DeleteOneSimplePin(one_CityData);
					}
				}
			}
		}
	}



	/// <summary>
	/// Maps latitude to an x angle in [0, 360): 45 stays 45, and -33.9 becomes 326.1, the same
	/// rotation as -33.9 degrees.
	/// </summary>
	public float GetRotxFromCoordLati(float val) {
		if (val >= 0) {
			return val;
		}
		return 360f + val;
	}

	/// <summary>
	/// Gives the y angle as the negated longitude wrapped into [0, 360): -139.71 becomes 139.71, 20
	/// becomes 340, and 0 stays 0.
	/// </summary>
	public float GetRotyFromCoordLong(float val) {
		if (val <= 0) {
			return Mathf.Abs(val);
		}
		return 360f - val;
	}

	public PlaceLangData GetAllRandomPlaceData() {
		// Uses the same index as GetRandomPlaceData but returns the per-language entry instead of
		// the shared place.
		return CityDataList[GameController_go.GetComponent<GameController>().GetDataListIndex()];
	}

	public int GetRandomCityIndex() { //uzywane do liczenia wylosowanego miasta
		return GameController_go.GetComponent<GameController>().GetDataListIndex();
	}




	//==== sections ========== JSON and PLACEDATA dictionary

	private void LoadJSONData() {

		Debug.Log("LoadJSONData");
		// Loads the "data" TextAsset from Resources; it is parsed once, and every section below is
		// read from the same root node.
		TextAsset jsonTextFile = Resources.Load ("data") as TextAsset;
		string jsonString = jsonTextFile.text;
		JSONNode N = JSON.Parse(jsonString);


		// 1. LANGS_DICT
		string[] strings = N["langs"].Keys.ToArray();
		// The keys under "langs" become the language codes. Each code's own themes are later read
		// at the root as N[code]["themes"].
		LangsDict = new Dictionary<string, string>();
		for (int i = 0; i < strings.Length; i++)
		{
			LangsDict.Add(strings[i], N["langs"][strings[i]].Value.ToString());
		}


		// 2. MESSAGES_TRANSLATIONS_DICT
		string[] messages = N["messages_translations"].Keys.ToArray();
		MessagesDict = new Dictionary<string, Dictionary<string, string>>();

		// Each message key gets a map from language code to text; the empty dictionary added first
		// is replaced by the filled one.
		for (int i = 0; i < messages.Length; i++)
		{
			MessagesDict.Add(messages[i], new Dictionary<string, string>());
			Dictionary<string, string> tempLangMessageDict = new Dictionary<string, string>();
			string [] tempLangArray = N["messages_translations"][messages[i]].Keys.ToArray();

			for (int j = 0; j < tempLangArray.Length; j++) {
				tempLangMessageDict.Add(tempLangArray[j], 
					N["messages_translations"][messages[i]][tempLangArray[j]].Value.ToString());
			}
			MessagesDict[messages[i]] = tempLangMessageDict;
		}


		// 3. COUNTRY_NAME_TRANSLATIONS_DICT
		string[] countryNames = N["country_name_translations"].Keys.ToArray();
		CountryNameDict = new Dictionary<string, Dictionary<string, string>>();

		for (int i = 0; i < countryNames.Length; i++)
		{
			CountryNameDict.Add(countryNames[i], new Dictionary<string, string>());
			Dictionary<string, string> tempLangMessageDict = new Dictionary<string, string>();
			string [] tempLangArray = N["country_name_translations"][countryNames[i]].Keys.ToArray();

			for (int j = 0; j < tempLangArray.Length; j++) {
				tempLangMessageDict.Add(tempLangArray[j], 
					N["country_name_translations"][countryNames[i]][tempLangArray[j]].Value.ToString());
			}
			CountryNameDict[countryNames[i]] = tempLangMessageDict;
		}


		// place_ID      country id   cords***  author_id
	    // 		"klondike": {"country": "USA",    "lat": 63.13, "lon": -139.71, "author": "77"},
	    //    "samarqand": {"country": "UZ", ...}
		string[] places = N["places"].Keys.ToArray();
		// Place ids are the keys of "places" and must be unique, because Dictionary.Add throws on
		// a repeated key.
		for (int i = 0; i < places.Length; i++)
		{
			string _placeName = places[i].ToString();
			string _countryID = N["places"][places[i]]["country"].Value.ToString();
			string _authorID = N["places"][places[i]]["author"].Value.ToString();
			float _latitude = float.Parse(N["places"][places[i]]["lat"].Value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
			float _longitude = float.Parse(N["places"][places[i]]["lon"].Value.ToString(), System.Globalization.CultureInfo.InvariantCulture);

			PlaceData tempPlaceData = new PlaceData(_placeName, _countryID, _latitude, _longitude, _authorID);
			PlacesDict.Add(_placeName, tempPlaceData);
		}

		// per lang, per thm, per diff
		PlacesLangDict.Clear();
		// Both per-language structures are rebuilt from LangsDict. Each theme's ThemesTicks in
		// UsersNowTTPattern starts with 0 points and takes its tick tab, level and limits from
		// AllowedTTPattern by icon, so every icon in the data must be a key there.
		UsersNowTTPattern.Clear();
		foreach (KeyValuePair<string, string> item in LangsDict) {
			PlacesLangDict.Add(item.Key, new Dictionary<string, Dictionary<int, List<PlaceLangData>>>());
			UsersNowTTPattern.Add(item.Key, new Dictionary<string, ThemesTicks>());
			for (int i = 0; i < N[item.Key]["themes"].Count; i++) {
				// tworze lang dict
				 //[themes][name][diff][places][place_id]
				
				PlacesLangDict[item.Key].Add(N[item.Key]["themes"][i]["name"].Value.ToString(),
					new Dictionary<int, List<PlaceLangData>>());

                string _tempIcon = N[item.Key]["themes"][i]["icon"].Value.ToString();

				ThemesTicks tempThemesTicks = new ThemesTicks(
					N[item.Key]["themes"][i]["name"].Value.ToString(),
					_tempIcon,
					AllowedTTPattern[_tempIcon].tickTab,
					0,
					AllowedTTPattern[_tempIcon].levelOpen,
					AllowedTTPattern[_tempIcon].levelLimitsTab,
					AllowedTTPattern[_tempIcon].unblockingTheme_iconname);
				UsersNowTTPattern[item.Key].Add(N[item.Key]["themes"][i]["icon"].Value.ToString(), 
					tempThemesTicks);  // temppoints=0


				// The first pass makes a list for every difficulty the theme uses, so the second
				// pass can add to it without checks. A theme with places at difficulties 1 and 3
				// gets keys 1 and 3 only.
				for (int j = 0; j < N[item.Key]["themes"][i]["places"].Count; j++) {
					if (!PlacesLangDict[item.Key][N[item.Key]["themes"][i]["name"].Value.ToString()].ContainsKey(
						N[item.Key]["themes"][i]["places"][j]["diff"].AsInt)) {
						PlacesLangDict[item.Key][N[item.Key]["themes"][i]["name"].Value.ToString()].Add(
							N[item.Key]["themes"][i]["places"][j]["diff"].AsInt, new List<PlaceLangData>());
					}	
				}
				// The second pass builds one PlaceLangData per listed place, with its language,
				// theme name, icon, translated name, place id, extra text and difficulty.
				for (int j = 0; j < N[item.Key]["themes"][i]["places"].Count; j++) {
					string _tempLang = item.Key;
					string _tempTheme = N[item.Key]["themes"][i]["name"].Value.ToString();
					string _tempThemeIcon = N[item.Key]["themes"][i]["icon"].Value.ToString();
					string _tempPlaceName = N[item.Key]["themes"][i]["places"][j]["name"].Value.ToString();
					string _tempID = N[item.Key]["themes"][i]["places"][j]["id"].Value.ToString();
					string _tempExtra = N[item.Key]["themes"][i]["places"][j]["extra"].Value.ToString();
					int _tempDiff = N[item.Key]["themes"][i]["places"][j]["diff"].AsInt;

					PlaceLangData tempPlaceLangData = new PlaceLangData(_tempLang, _tempTheme, _tempThemeIcon,
											_tempPlaceName, _tempID, _tempExtra, _tempDiff);
					PlacesLangDict[item.Key][N[item.Key]["themes"][i]["name"].Value.ToString()]
						[N[item.Key]["themes"][i]["places"][j]["diff"].AsInt].Add(tempPlaceLangData);
				}
			}
		}

	}

// ======== KLASA TRANSLATIONS messages and country names
	public string GetMessagesDictVal(string message, string lang) {
		// English returns the key itself. A known key returns its translation for lang, and a
		// known key with no entry for lang throws. An unknown key in another language comes back
		// with "*" in front, so "Score" becomes "*Score".
		if (lang == "en") return message;
		if (MessagesDict.ContainsKey(message)) 
			return MessagesDict[message][lang];
		if (lang == "en") {
			return message;
		}
		else {
			return "*"+ message;
		}
	}



    
//============ UsersNowTTPattern

	public void Reset_UsersNowTTPattern_ThemePoints(string _choosenLang, string _choosenCat) { // BOT <<<<
		// Clears the pending points of one theme icon in one language without touching
		// AllowedTTPattern.
		UsersNowTTPattern[_choosenLang][_choosenCat].themePoints = 0;
	}


	/// <summary>
	/// Rebuilds CityDataList for one theme icon, but only while that theme is visible (tickTab[0]
	/// == 1). It takes only difficulties 1 to levelOpen, and each of them must be a key for that
	/// theme or the lookup throws. The theme name comes from UsersNowTTPattern because
	/// PlacesLangDict is keyed by name, not by icon.
	/// </summary>
	public void Create_BOTTP_List(string _choosenLang, string _cat_icon_name, bool _resetSeenHist) {
		CityDataList.Clear();
		foreach (KeyValuePair<string, ThemesTicks> item in AllowedTTPattern) {
			if (item.Value.tickTab[0] == 1 && item.Key == _cat_icon_name) {  // WIDACZNA dla gracza
				// DIFFICULTY
				for (int j=1; j <= item.Value.levelOpen; j++) {
					for (int i = 0; i < PlacesLangDict[_choosenLang][UsersNowTTPattern[_choosenLang][_cat_icon_name].themeName][j].Count; i++) {
						CityDataList.Add(PlacesLangDict[_choosenLang][UsersNowTTPattern[_choosenLang][_cat_icon_name].themeName][j][i]);
						int addedIndex = CityDataList.Count - 1;
						// Resetting the seen history is optional, but the already-chosen flag is
						// always cleared so every entry can be picked again.
						if (_resetSeenHist) {
							PlacesDict[CityDataList[addedIndex].placeId].ResetLastSeenInRound();
						}
						PlacesDict[CityDataList[addedIndex].placeId].SetAlreadyChoosenBool(false);
					}
				}
			}
		}
		// Sorts by average shot distance, largest first, and equal averages compare as 0. Averages
		// of 120, 40 and 300 end up in the order 300, 120, 40.
		CityDataList.Sort((x, y) =>  !
			PlacesDict[x.placeId].GetShootAvDist().Equals(PlacesDict[y.placeId].GetShootAvDist()) ? 
			PlacesDict[x.placeId].GetShootAvDist() > PlacesDict[y.placeId].GetShootAvDist() ? -1 : 1 : 0);

	}

	/// <summary>
	/// Draws random indexes until it finds a place last seen more than two rounds ago. In round 7,
	/// a place seen in round 5 is drawn again (7 - 5 = 2), while one seen in round 4 is kept.
	/// </summary>
	public int GetRandCityDataListIndex(int _roundNb) {
		int _indexAlreadyDraw = UnityEngine.Random.Range(0, CityDataList.Count);
		int _lastSeen = PlacesDict[CityDataList[_indexAlreadyDraw].placeId].GetLastSeenInRound();
		string _dbg = "randomize City=" + CityDataList[_indexAlreadyDraw].placeId + "(" + _lastSeen + ")";
		while (((_roundNb - _lastSeen) <= 2)) {
			_indexAlreadyDraw = UnityEngine.Random.Range(0, CityDataList.Count);
			_lastSeen = PlacesDict[CityDataList[_indexAlreadyDraw].placeId].GetLastSeenInRound();
			_dbg += ">" + CityDataList[_indexAlreadyDraw].placeId + "(" + _lastSeen + ")";
		}
		return _indexAlreadyDraw;
	}

	/// <summary>
	/// Chooses among places not yet chosen. It first finds their highest difficulty, then, within
	/// that difficulty, the lowest shot count, keeping the first on ties. With unchosen entries at
	/// difficulty 2 (5 shots) and difficulty 3 (4 shots and 1 shot), it returns the difficulty-3
	/// entry shot once. When every entry is already chosen, it returns 0.
	/// </summary>
	public int GetHighestDiff_MostRarelySeenIndex() { // index to CityDataList table
		int _roundDiff = 0;

		// check highest diff
		for (int i = 0; i < CityDataList.Count; i++) {
			if (PlacesDict[CityDataList[i].placeId].GetAlreadyChoosenBool() == false) {
				if (CityDataList[i].difficulty > _roundDiff) {
					_roundDiff = CityDataList[i].difficulty;
				}
			}
		}
		// check most rarely seen
		int _rarelySeenVal = -1;
		int _CityDataListInd = 0;
		for (int i = 0; i < CityDataList.Count; i++) { // check most rarely seen
			if (PlacesDict[CityDataList[i].placeId].GetAlreadyChoosenBool() == false) {
				if (CityDataList[i].difficulty == _roundDiff) {
					// -1 marks that no candidate has been taken yet, so the first match sets the
					// starting value.
					if (_rarelySeenVal == -1) {
						_rarelySeenVal = PlacesDict[CityDataList[i].placeId].GetShootCount();
						_CityDataListInd = i;
					}
					if (_rarelySeenVal > PlacesDict[CityDataList[i].placeId].GetShootCount()) {
						_rarelySeenVal = PlacesDict[CityDataList[i].placeId].GetShootCount();
						_CityDataListInd = i;
					}
				}
			}
		}
		return _CityDataListInd;
	}

	public void SetAlreadyChoosenB(int CDL_index, bool _val) {
		PlacesDict[CityDataList[CDL_index].placeId].SetAlreadyChoosenBool(_val);
	}

	public PlaceLangData GetOnePlaceLangDataFromCityDataList(int index) {
		return CityDataList[index];
	}




    /// <summary>
    /// Sums the points each theme still holds after unlocks have spent what they could.
    /// </summary>
    public int AllowedTTPatternBigPoints() {  
    	int totalPoints = 0;
        foreach (KeyValuePair<string, ThemesTicks> item in AllowedTTPattern) {
            totalPoints += item.Value.themePoints;
        }
        return totalPoints;
    }

    
    /// <summary>
    /// Sets, rather than adds, the pending points of the played entry's theme to points ×
    /// difficulty × round factor, then moves them into AllowedTTPattern at once. For example, 10
    /// points on difficulty 3 with factor 2 gives 60.
    /// </summary>
    public void AddPointToUsersNowTTPattern(int _points, int _attempt, int _roundNb, int CityDataListIndex) {
    	string _choosenShortLang = GUImanager_go.GetComponent<GUImanager_script>().GetChoosenLangShort();

    	int tempRoundNbFactor = GameController_go.GetComponent<GameController>().GetRoundNb_factor();

		UsersNowTTPattern[_choosenShortLang][CityDataList[CityDataListIndex].themesIcon].themePoints =
        	_points * CityDataList[CityDataListIndex].difficulty * tempRoundNbFactor;
        WritePointsToAllowedTTPattern(true);
    }

	public int GetUsersNowTTPattern_themePoints(string _theme_icon) {
		string _choosenShortLang = GUImanager_go.GetComponent<GUImanager_script>().GetChoosenLangShort();
		return UsersNowTTPattern[_choosenShortLang][_theme_icon].themePoints;
	}



    /// <summary>
    /// Adds each icon's pending points for the chosen language into AllowedTTPattern and zeroes
    /// them, so a second call adds nothing. Every icon in AllowedTTPattern needs an entry for that
    /// language, or the lookup throws.
    /// </summary>
    public void WritePointsToAllowedTTPattern(bool unlockAndSave) {
    	string _choosenShortLang = GUImanager_go.GetComponent<GUImanager_script>().GetChoosenLangShort();

        foreach (KeyValuePair<string, ThemesTicks> item in AllowedTTPattern) {
        	item.Value.themePoints += UsersNowTTPattern[_choosenShortLang][item.Value.iconName].themePoints;
        	UsersNowTTPattern[_choosenShortLang][item.Value.iconName].themePoints = 0;
        }
        if (unlockAndSave) {
        	UnlockCategoriesIfNeeded();
        	SaveAllowedTTPattern();
        }
    }

	/// <summary>
	/// Opens the theme at level 1 with zero points, makes it visible, locks every level above 1 and
	/// saves.
	/// </summary>
	public void UnBlockCategoryByCash(string _theme_iconName) {
		AllowedTTPattern[_theme_iconName].levelOpen = 1;
		AllowedTTPattern[_theme_iconName].themePoints = 0;
		AllowedTTPattern[_theme_iconName].tickTab[0] = 1; // visibility
		AllowedTTPattern[_theme_iconName].tickTab[1] = 1; // level 1 - easy itp.

		for (int i = 2; i < AllowedTTPattern[_theme_iconName].tickTab.Length; i++) { //zablokuje reszte
			AllowedTTPattern[_theme_iconName].tickTab[i] = 2;
		}
		SaveAllowedTTPattern();
	}

	public void Add100_PointsToCategoryAndSave(string _theme_iconName) { // LEVEL UP
		// Adds 499 points and lets the unlock check spend them. A theme holding 1 point with a
		// next limit of 500 opens one level.
		AllowedTTPattern[_theme_iconName].themePoints += 499;
		UnlockCategoriesIfNeeded();
		
		SaveAllowedTTPattern();
	}
	
	/// <summary>
	/// Does the same reset as UnBlockCategoryByCash, which already saves, so the second save writes
	/// the same values.
	/// </summary>
	public void ResetCategoryPoinstAndSave(string _theme_iconName) {
		UnBlockCategoryByCash(_theme_iconName);
		
		SaveAllowedTTPattern();
	}

	/// <summary>
	/// Deleting all PlayerPrefs also clears the round counters, the rated flag and the scores.
	/// Reloading then restores the default levels and tick tabs.
	/// </summary>
	public void DeletePrefs () { // przycisk w settings
		UnityEngine.PlayerPrefs.DeleteAll();
		LoadAllowedTTPattern();
		UnlockCategoriesIfNeeded();
		
		SaveAllowedTTPattern();
	}


	/// <summary>
	/// The first loop spends points on the levels of visible themes. The second loop reveals hidden
	/// themes whose unlocking theme has reached the needed level. Each change shows the unlocked
	/// panel.
	/// </summary>
	public void UnlockCategoriesIfNeeded() { // sprawdzanie pkt. czy odblokowalo. dwie petle
		string _choosenShortLang = GUImanager_go.GetComponent<GUImanager_script>().GetChoosenLangShort();

		foreach (KeyValuePair<string, ThemesTicks> item in AllowedTTPattern) {
			if (item.Value.tickTab[0] != 2 ) {  // only if visible

				int _tempPointsForIterator = 0;
				int _levelUnblocked = 0;

				// Limits are read from the current level upward; each one the remaining points
				// cover is subtracted and counted. Capitals at level 1 with 1200 points pays 500
				// for level 2 and 500 for level 3, then fails the next 500 with 200 left, ending
				// at level 3 with 200 points.
				if ( item.Value.levelOpen < (item.Value.tickTab.Length - 1) ) {
					// The last limit is left out of the loop, so its large value is never charged.
					for (int i = item.Value.levelOpen; i < (item.Value.levelLimitsTab.Length-1); i++) {
						if (item.Value.levelLimitsTab[i] <= item.Value.themePoints) {
							item.Value.themePoints -= item.Value.levelLimitsTab[i];
							_levelUnblocked++;
						}
					}
				}

				item.Value.levelOpen += _levelUnblocked;
				// The level is capped at the last tick index, and no panel is shown when the cap
				// applies.
				if (item.Value.levelOpen > (item.Value.tickTab.Length - 1) ) { // if it's more than level available set it at max
					item.Value.levelOpen = (item.Value.tickTab.Length - 1);
				}
				else if (_levelUnblocked > 0) {
					GUImanager_go.GetComponent<GUImanager_script>().ShowPanelForFewSeconds_Unblocked(item.Value.iconName, item.Value.levelOpen);
				}


				// All ticks up to and including the open level are marked open; index 0 keeps the
				// theme visible.
				for (int i = 0; i <= item.Value.levelOpen; i++) {
					item.Value.tickTab[i] = 1;
				}
			}
		}

		foreach (KeyValuePair<string, ThemesTicks> item in AllowedTTPattern) {
			if ( item.Value.tickTab[0] == 2) { // tylko gdy jest ukryte
				// levelLimitsTab[0] is the level the unlocking theme must reach, so mountains (10)
				// opens when icon-capitals has level 10 open. The unlocking icon must be a key in
				// AllowedTTPattern.
				if (item.Value.levelLimitsTab[0] <= 
					AllowedTTPattern[item.Value.unblockingTheme_iconname].levelOpen) 
				{
					item.Value.tickTab[0] = 1;
					item.Value.tickTab[1] = 1;
					item.Value.themePoints = 0;
					item.Value.levelOpen = 1;
					GUImanager_go.GetComponent<GUImanager_script>().ShowPanelForFewSeconds_Unblocked(item.Value.iconName, item.Value.levelOpen);
				}
			}
		}

	}



	/// <summary>
	/// Each theme's level count is its tick tab length minus the visibility slot. With the table in
	/// Start, that is 10+20+10+10+5+10+10+10 = 85.
	/// </summary>
	public int AllLevelsCount() {
		int _count = 0;
		
		foreach (KeyValuePair<string, ThemesTicks> item in AllowedTTPattern) {
			_count += item.Value.tickTab.Length - 1;
		}
		return _count;
	}

	/// <summary>
	/// Hidden themes keep level 0, so they add nothing until they are revealed.
	/// </summary>
	public int AllOpenLevelsCount() {
		int _count = 0;
		
		foreach (KeyValuePair<string, ThemesTicks> item in AllowedTTPattern) {
			_count += item.Value.levelOpen;
		}
		return _count;
	}



	/// <summary>
	/// Stores the game score as the chosen category's last score and raises the record when it is
	/// beaten. The panel shows at most once per game, through GameController.recordBeated, and not
	/// when the old record was 0. A record of 0 with a score of 150 only sets the record, while a
	/// record of 200 with a score of 250 shows the panel.
	/// </summary>
	public void WriteLastAndCheckRecord(int _gamePoints) {
		
		// Last_Record_Dict[0]; record; Last_Record_Dict[1]; last
		string _choosenCategory = GUImanager_go.GetComponent<GUImanager_script>().GetChoosenCategory();
		bool _isFirstThisCat = false;
		if (Last_Record_Dict[_choosenCategory]["recordScore"] == 0) { _isFirstThisCat = true; }

		Last_Record_Dict[_choosenCategory]["lastScore"] = _gamePoints;

		if ( _gamePoints > Last_Record_Dict[_choosenCategory]["recordScore"] ) {
			Last_Record_Dict[_choosenCategory]["recordScore"] = _gamePoints;

			if ( !GameController_go.GetComponent<GameController>().recordBeated ) {
				GameController_go.GetComponent<GameController>().recordBeated = true;
				// display panel
				if (! _isFirstThisCat) {
					GUImanager_go.GetComponent<GUImanager_script>().ShowPanelForFewSeconds_NewRecord();
					newRecordPanelDisplayed = true;
				}
			}

		}
	}

	public int GetLastScore(string _cat) {
		return Last_Record_Dict[_cat]["lastScore"];
	}
	
	public int GetBestScore(string _cat) {
		return Last_Record_Dict[_cat]["recordScore"];
	}



	/// <summary>
	/// Each key is the icon plus a suffix, with one key per tick index, such as "icon-usa_tt_3". A
	/// theme at level 0 is saved with 0 points whatever it holds.
	/// </summary>
	public void SaveAllowedTTPattern() {
		foreach (KeyValuePair<string, ThemesTicks> item in AllowedTTPattern) {
			PlayerPrefs.SetInt(item.Key + "_levelOpen", item.Value.levelOpen);
			if (item.Value.levelOpen > 0) {
				PlayerPrefs.SetInt(item.Key + "_points", item.Value.themePoints);
			}
			else {
				PlayerPrefs.SetInt(item.Key + "_points", 0); // tu punkty sie resetuja 
			}
			for (int i = 0; i < item.Value.tickTab.Length; i++) {
				PlayerPrefs.SetInt(item.Key + "_tt_" + i, item.Value.tickTab[i]);
			}
			PlayerPrefs.SetInt(item.Key + "_recordScore", Last_Record_Dict[item.Key]["recordScore"]);
			PlayerPrefs.SetInt(item.Key + "_lastScore", Last_Record_Dict[item.Key]["lastScore"]);
		}
		PlayerPrefs.Save();
	}


	/// <summary>
	/// Only keys missing from PlayerPrefs fall back to defaults: level 0, 0 points and ticks of 2.
	/// The six starting themes instead get level 1 with ticks 0 and 1 open. Last_Record_Dict must
	/// already hold every icon.
	/// </summary>
	private void LoadAllowedTTPattern() {
		Debug.Log("LoadAllowedTTPattern");
		
		foreach (KeyValuePair<string, ThemesTicks> item in AllowedTTPattern) {
			string temp_msg = "LoadAllowedTTPattern ";
			item.Value.themePoints = PlayerPrefs.GetInt(item.Key + "_points", 0);// load
			item.Value.levelOpen = PlayerPrefs.GetInt(item.Key + "_levelOpen", 0);

			if (item.Key == "icon-capitals" && item.Value.levelOpen == 0) item.Value.levelOpen = 1;
			if (item.Key == "icon-cities" && item.Value.levelOpen == 0) item.Value.levelOpen = 1;
			if (item.Key == "icon-usa" && item.Value.levelOpen == 0) item.Value.levelOpen = 1;
			if (item.Key == "icon-poi" && item.Value.levelOpen == 0) item.Value.levelOpen = 1;
			if (item.Key == "icon-football" && item.Value.levelOpen == 0) item.Value.levelOpen = 1;
			if (item.Key == "icon-unesco" && item.Value.levelOpen == 0) item.Value.levelOpen = 1;
			
			temp_msg += item.Key + "points=" + item.Value.themePoints + ", levelOpen=" + item.Value.levelOpen + ", ttab = " ;

			for (int i = 0; i < item.Value.tickTab.Length; i++) {
				int defaultVal = 2;
				if (item.Key == "icon-capitals") {
					if (i == 0 || i == 1) defaultVal = 1;
				}
				if (item.Key == "icon-cities") {
					if (i == 0 || i == 1) defaultVal = 1;
				}
				if (item.Key == "icon-usa") {
					if (i == 0 || i == 1) defaultVal = 1;
				}
				if (item.Key == "icon-poi") {
					if (i == 0 || i == 1) defaultVal = 1;
				}
				if (item.Key == "icon-football") {
					if (i == 0 || i == 1) defaultVal = 1;
				}
				if (item.Key == "icon-unesco") {
					if (i == 0 || i == 1) defaultVal = 1;																									
				}
				item.Value.tickTab[i] = PlayerPrefs.GetInt(item.Key + "_tt_" + i, defaultVal);

			}
			// Forces visibility and level 1 open for the starting themes, even when the saved
			// values say otherwise.
			for (int i = 0; i < 2; i++) {
				if (item.Key == "icon-capitals" ||
				 item.Key == "icon-cities" ||
				 item.Key == "icon-usa" ||
				 item.Key == "icon-poi" ||
				 item.Key == "icon-football" ||
				 item.Key == "icon-unesco" 
				 ) { // passed until levelopen 1 gives access to each cat
					item.Value.tickTab[i] = 1; 
				}
			}

			for (int i = 0; i < item.Value.tickTab.Length; i++) {
				temp_msg = temp_msg + item.Value.tickTab[i] + " ";
			}

			Last_Record_Dict[item.Key]["recordScore"] = PlayerPrefs.GetInt(item.Key + "_recordScore", 0);
			Last_Record_Dict[item.Key]["lastScore"] = PlayerPrefs.GetInt(item.Key + "_lastScore", 0);

			Debug.Log(temp_msg);
		}

	}

	/// <summary>
	/// Sets the points and open level directly, with no unlock check and no save.
	/// </summary>
	private void SetThemePoints(string _theme_icon_name, int _pointsVal, int _diff) {
		AllowedTTPattern[_theme_icon_name].themePoints = _pointsVal;
		AllowedTTPattern[_theme_icon_name].levelOpen = _diff;
	}




    public void UserRated() {
        PlayerPrefs.SetInt("userRated", 1);
    }



	/// <summary>
	/// The round counters are read from and written to PlayerPrefs on every call, with 0 when
	/// unset.
	/// </summary>
	public int GetRoundsPlayed_session() {
		return PlayerPrefs.GetInt("roundsPlayed_session", 0);
	}
	public int GetRoundsPlayed_alltime() {
		return PlayerPrefs.GetInt("roundsPlayed_alltime", 0);
	}
	public void ResetRoundsPlayed_session() {
		PlayerPrefs.SetInt("roundsPlayed_session", 0);
	}

	/// <summary>
	/// Raises both counters by one; like other PlayerPrefs changes, they reach disk on the next
	/// PlayerPrefs.Save or on quit.
	/// </summary>
	public void IncrementRoundsPlayed() {
		int tempVal = this.GetRoundsPlayed_session();
		PlayerPrefs.SetInt("roundsPlayed_session", tempVal + 1);
		tempVal = this.GetRoundsPlayed_alltime();
		PlayerPrefs.SetInt("roundsPlayed_alltime", tempVal + 1);
	}

	public bool AdvShouldBeDisplayed() {
        return true;
    }

    /// <summary>
    /// Returns false while AdvShouldBeDisplayed is true. Otherwise it returns true when more than
    /// 10 rounds were played in all and the count divides by 3, as at 12 or 15 but not at 9 or 13.
    /// </summary>
    public bool RatePanelForToughPlayersShoudBeDisplayed() {
        if (AdvShouldBeDisplayed()) {
        	return false;
        }
        if (GetRoundsPlayed_alltime() > 10 && (GetRoundsPlayed_alltime() % 3) == 0) {
			return true;
        }
        return false;
    }
 


	/// <summary>
	/// Reads the flag that UserRated sets; an unset flag counts as not rated.
	/// </summary>
	public bool AlreadyRated() {
        int temp = PlayerPrefs.GetInt("userRated", 0);
        if (temp == 0) return false;
        return true;
    }


}
