/*
 * Holds one place's ids, coordinates and guess statistics; the statistics are stored in
 * PlayerPrefs under keys built from the short id. The constructor loads the count and average,
 * CalculateAvarageDistance updates and saves them, and SetStatsColor turns the average into a pin
 * colour. It also fades and tints the place's pin GameObject with iTween. The last-seen round and
 * the already-chosen flag are kept only in memory.
 */
using UnityEngine;

public class PlaceData{

	public string idString;
	public string idString_short;
	public string countryId;
	public float latitude;
	public float longitude;
	public string authorName;

	private int shootCount;
	private float shootAvDist;
	private bool alreadyChoosenForThisRound;

	public GameObject placePin;

	/// <summary>
	/// Starts at -2, and ResetLastSeenInRound restores that value; GameController sets it to the
	/// round number of each guess.
	/// </summary>
	private int lastSeenInRound = -2;

	public PlaceData(){}

	public PlaceData(string idS_long, string cId, float latit, float longi, string aN)
	{
		idString = idS_long;
		idString_short = ConvertID(idS_long);
		countryId = cId;
		latitude = latit;
		longitude = longi;
		authorName = aN;

		int shCount_val = PlayerPrefs.GetInt(idString_short + "_shootCount", 0);
		float scAvDist_val = PlayerPrefs.GetFloat(idString_short + "_shootAvDist", 0);

		// A zero count discards any stored average, so the running mean starts from the first
		// guess.
		if(shCount_val == 0){
			scAvDist_val = 0;
		}

		shootAvDist = scAvDist_val;
		shootCount = shCount_val;
	}

	/// <summary>
	/// Keeps the text after the last "--": "a--b--c" gives "c", "a--b--" gives "b", and an id with
	/// no separator is returned whole.
	/// </summary>
	private string ConvertID(string _idlong)
	{
		string[] s = _idlong.Split (new string[]{ "--" }, System.StringSplitOptions.RemoveEmptyEntries);

		return s[s.Length-1];
	}

	public void AddPin(GameObject _pin)
	{
		placePin = _pin;
		placePin.GetComponent<SimplePinScript>().idString = idString;
	}

	public void PinVisible(bool _val)
	{
		string twName = idString + "tween";

		if(_val)
		{
			placePin.GetComponent<SimplePinScript>().ActivatePin_local();

			// A random delay of up to 0.5 s staggers pins that appear together.
			float rd = UnityEngine.Random.value / 2f;

			iTween.MoveFrom(placePin.transform.Find("CityPoint").gameObject, 
				iTween.Hash("position", new Vector3(0, 0, -150), "islocal", true, "delay", rd,
					"time", .5f, "easetype", iTween.EaseType.easeOutExpo));

			//alpha
			iTween.FadeFrom(placePin.transform.Find("CityPoint/Quad").gameObject, 
				iTween.Hash("name", twName, "alpha", 0.0f, "time", .5f, "delay", rd,"easetype", iTween.EaseType.linear));
		}
		else
		{
			//deactivate object in delegate tween function

			//delay + random
			float rd = UnityEngine.Random.value / 2f;

			// Once the fade ends, iTween calls DisactivatePin_local on the pin, which hides it.
			iTween.FadeTo(placePin.transform.Find("CityPoint/Quad").gameObject, 
				iTween.Hash("name", twName, "alpha", 0.0f, "delay", rd,"time", .3f, "easetype", iTween.EaseType.linear,
					"oncomplete","DisactivatePin_local", "oncompletetarget",placePin));
		}


	}

	public void DisactivatePin()
	{
		placePin.SetActive(false);
	}

	public void ResetLastSeenInRound()
	{
		lastSeenInRound = -2;
	}

	public void SetLastSeenInRound(int _roundNb)
	{
		lastSeenInRound = _roundNb;
	}

	public int GetLastSeenInRound()
	{
		return lastSeenInRound;
	}

	public void SetAlreadyChoosenBool(bool _val)
	{
		alreadyChoosenForThisRound = _val;
	}

	public bool GetAlreadyChoosenBool()
	{
		return alreadyChoosenForThisRound;
	}

	public void CalculateAvarageDistance(float _lastDist)
	{

		// Running mean: with an average of 400 over 3 shots, a new 800 gives (1200 + 800) / 4 =
		// 500 and a count of 4. Both values are saved at once.
		shootAvDist = (shootAvDist * shootCount + _lastDist) / (shootCount + 1);

		shootCount +=1;
		PlayerPrefs.SetInt(idString_short + "_shootCount",shootCount);
		PlayerPrefs.SetFloat(idString_short + "_shootAvDist",shootAvDist);
	}

	public int GetShootCount()
	{
		return shootCount;
	}

	public float GetShootAvDist()
	{
		return shootAvDist;
	}

	public void SetStatsColor(bool placeFromOpenDiff)
	{
		if (placePin != null)
		{
			if (!placeFromOpenDiff)
			{
				placePin.transform.Find("CityPoint/Quad").gameObject.GetComponent<Renderer>().material.color = Color.white;
			} 
			else
			{
				// Places never guessed get a dark grey.
				if (shootCount <= 0)
				{
					placePin.transform.Find("CityPoint/Quad").gameObject.GetComponent<Renderer>().material.color = Color.Lerp(Color.black, Color.white, 0.3f);
				} 
				else
				{
					Color col;

					// 0 km is green, 250 km is halfway to yellow, 500 km is yellow and 1000 km or
					// more is red, because Color.Lerp clamps its t.
					if (GetShootAvDist() < 500)
					{
						col = Color.Lerp(Color.green, Color.yellow, GetShootAvDist() / 500);

					} else
					{
						col = Color.Lerp(Color.yellow, Color.red, (GetShootAvDist()-500) / 500);
					}

					placePin.transform.Find("CityPoint/Quad").gameObject.GetComponent<Renderer>().material.color = col;

				}

			}

		}
	}

	public void SetSimplePinColor(int _color)
	{

		if (placePin != null){



			// 0 is grey, 1 is yellow and any other value is dark grey. Each gets a random y offset
			// from its own range (0-0.09, 0.2-0.3, 0.1-0.19), so the three kinds sit at distinct
			// heights.
			if(_color == 0){
				placePin.transform.Find("CityPoint/Quad").gameObject.GetComponent<Renderer>().material.color = Color.gray;
				float rd = UnityEngine.Random.Range(0f,0.09f);
				placePin.transform.Find("CityPoint/Quad").transform.localPosition = new Vector3(0,rd,0);
			}else if(_color == 1){
				placePin.transform.Find("CityPoint/Quad").gameObject.GetComponent<Renderer>().material.color = Color.yellow;
				float rd = UnityEngine.Random.Range(0.2f,0.3f);
				placePin.transform.Find("CityPoint/Quad").transform.localPosition = new Vector3(0,rd,0);

			}else{
				placePin.transform.Find("CityPoint/Quad").gameObject.GetComponent<Renderer>().material.color = Color.Lerp(Color.white, Color.black, 0.55f);
				float rd = UnityEngine.Random.Range(0.1f,0.19f);
				placePin.transform.Find("CityPoint/Quad").transform.localPosition = new Vector3(0,rd,0);
			}
		}
	}

	/// <summary>
	/// Setting the field to null makes SetStatsColor and SetSimplePinColor skip this place.
	/// </summary>
	public void DestroyPin()
	{
		UnityEngine.GameObject.Destroy (placePin);
		placePin = null;
	}

	public string GetPlaceDataString()
	{
		string retVal = string.Empty;
		retVal = retVal + idString + " " + countryId + " " + latitude + " " + longitude + " " + authorName;

		return retVal;
	}
}
