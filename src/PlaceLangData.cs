/*
 * Holds one place's text for a single language, together with its difficulty. The short id is
 * derived as in PlaceData: the part after the last "--".
 */
using UnityEngine;

public class PlaceLangData{

	public string lang;
	public string themes;
	public string themesIcon;
	public string cityName;
	public string placeId;
	public string placeId_short;
	public string extra = string.Empty;
	public int difficulty;

	public PlaceLangData(){}

	public PlaceLangData(string la, string them,string themI, string ciN, string pId_long, string ex, int diff)
	{
		lang = la;
		themes = them;
		themesIcon = themI;
		cityName = ciN;
		placeId_short = ConvertID(pId_long);
		placeId = pId_long;
		extra = ex;
		difficulty = diff;
	}

	private string ConvertID(string _idlong)
	{
		string[] s = _idlong.Split (new string[]{ "--" }, System.StringSplitOptions.RemoveEmptyEntries);
		return s[s.Length-1];
	}

	/// <summary>
	/// Joins the fields with single spaces; themesIcon and placeId_short are left out.
	/// </summary>
	public string GetPlaceLangDataString()
	{
		string retVal = string.Empty;

		retVal = retVal + lang + " " + themes + " " + cityName + " " + placeId + " " + extra + " " + difficulty;
		return retVal;
	}
}
