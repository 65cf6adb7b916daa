/*
 * Plain data record for one theme: its language and icon names, an int table per difficulty,
 * points, the level it opens at, level limits and the icon name of the theme that unblocks it.
 */
using UnityEngine;

public class ThemesTicks {
	public string themeName;
	public string iconName;
	public int[] tickTab;
	public int themePoints;
	public int levelOpen;
	public int[] levelLimitsTab;
	public string unblockingTheme_iconname;

	public ThemesTicks(){
	}

	/// <summary>
	/// Both arrays are stored by reference rather than copied, so later changes the caller makes to
	/// them show through this object.
	/// </summary>
	public ThemesTicks(string _themeLangName, string _themeIDname, int[] diffValuesTab, int _themeP, int _themeL, int[] _levLimits, string _unbl_th_icname){
		themeName = _themeLangName; 
		iconName = _themeIDname;
		tickTab = diffValuesTab;
		themePoints = _themeP;
		levelOpen = _themeL;
		levelLimitsTab = _levLimits;
		unblockingTheme_iconname = _unbl_th_icname;
	}
}
