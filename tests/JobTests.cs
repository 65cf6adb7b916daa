/*
 * End-to-end tests, one per game feature, each starting from the freshly built scene that the
 * GameTest constructor prepares with its own prefs file, English language, invariant culture and
 * seed 7. A test drives the host with text commands (call, wait, mouse, touch, key, release, lift)
 * through Do, which fails on any non-empty reply, then reads widget texts, transforms, colours and
 * what the game printed. Calling Start in mid-test rebuilds the scene over the same prefs file,
 * which is how persistence across a restart is checked. The stats test points HttpClient's default
 * proxy at a local listener to capture the posted request.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job the game does, from its start.</summary>
public class JobTests : GameTest
{
	/// <summary>
	/// Expected labels of the eight category buttons, in button order, for the English setup the
	/// base class makes.
	/// </summary>
	static readonly string[] English = { "Capitals", "Cities", "USA", "Football stadiums", "Wars after 1945", "UNESCO sites", "Points of interest", "Mountains" };

	static string[] CategoryButtons() => Enumerable.Range(1, 8).Select(i => Text("MP_allCat/Button_cat" + i + "/Text")).ToArray();

	[Fact]
	public void Start_loads_the_data_makes_the_pins_and_lists_the_categories_in_the_players_language()
	{
		Assert.Equal(English, CategoryButtons());
		Assert.True(Shown("MainPanel") && Shown("MP_allCat"));
		Assert.All(Loader.PlacesDict.Values, p => Assert.NotNull(p.placePin));

		// A Polish device writes numbers with a decimal comma; the data's coordinates still load.
		Environment.SetEnvironmentVariable("LANG", "pl_PL.UTF-8");
		CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
		Start();
		// With pl-PL a decimal comma is the local format, so 52.23 coming out exact shows the
		// coordinates are parsed independently of the current culture.
		Assert.Equal(52.23f, Loader.PlacesDict["cap--warsaw"].latitude);
		Assert.Equal("Stolice", CategoryButtons()[0]);
		Assert.Equal("Góry", CategoryButtons()[7]);
	}

	[Fact]
	public void Category_panel_shows_an_open_category_and_what_unlocks_a_locked_one()
	{
		Open("icon-capitals");
		Assert.True(Shown("MP_oneCat"));
		Assert.Equal("Capitals", Text("MP_oneCat/TitleGallery_vGroup/Text_title"));
		// A fresh prefs file means level 1, the 500 still needed for level 2, and zero last and
		// best scores.
		Assert.Equal("Level 1", Text("MP_oC_lev/Text_level"));
		Assert.Equal("500 to Level 2", Text("MP_oC_lev/Text_levelVal"));
		Assert.Equal("0", Text("MP_oC_lastBestStats/Last_vGroup/Text_lastVal"));
		Assert.Equal("0", Text("MP_oC_lastBestStats/Best_vGroup/Text_bestVal"));

		// Mountains starts locked: its image shows in place of the level row, the unlock condition
		// names Capitals level 10 and Play cannot be pressed.
		Open("icon-mountains");
		Assert.True(Host.Find("MP_oC_imageKloda").activeSelf);
		Assert.False(Host.Find("MP_oC_lev").activeSelf);
		Assert.Equal("Capitals\nLevel 10", Text("MP_oC_blockedCat/Button1/Text"));
		Assert.False(Get<Button>("MP_oC_PBB_ButtonPlay").interactable);

		Do("call GUImanager_GO ShowMainPanel");
		Assert.True(Host.Find("MP_allCat").activeSelf);
		Assert.False(Host.Find("MP_oneCat").activeSelf);
	}

	[Fact]
	public void A_hit_shows_the_distance_points_tracer_and_the_places_details()
	{
		Play();
		PlaceLangData place = Current;
		Assert.Equal(place.cityName, Text("PP_HitButton/Text"));

		// Shoot with no arguments aims at the screen centre (640, 360), so the guess lands
		// wherever the globe sits under the middle of the screen.
		Shoot();
		Vector3 hit = Host.Find("HitPoint").transform.position;
		// The arc angle between the hit and the place, in degrees over 360, scales the constant to
		// a distance: a 90 degree miss gives a quarter of it, about 10019.
		float km = 40076.734f * AngleBetween(hit, PlacePosition(place.placeId)) / 360f;
		// The distance left starts at 10000 and the miss is subtracted; the 1 tolerance absorbs
		// rounding in the displayed text.
		Near(10000 - km, float.Parse(DistanceLeft), 1f);
		// The tracer label carries a dash, spaces and a km unit, so those characters are trimmed
		// from both ends before parsing.
		Near(km, float.Parse(Text("Tracer_GO/Tracer/Sphere/Canvas_tracer/Text_distance").Trim('-', ' ', 'k', 'm')), 1f);
		Assert.Equal(Game.GetGamePoints().ToString(), Points);
		Assert.Equal(place.cityName, Text("PP_ExtraField/vertical_gO/Text1"));
		Assert.Equal(Loader.CountryNameDict["en"][Loader.PlacesDict[place.placeId].countryId], Text("PP_ExtraField/vertical_gO/GameObject/Text2"));
		// The pin is found under the name PointerPin_ plus the city name, and its hitpoint marker
		// must be switched on after the shot.
		Assert.True(Host.Find("PointerPin_" + place.cityName).transform.Find("CityPoint/hitpoint").gameObject.activeSelf);

		Continue();
		// Continue runs FinishCheckPhase, which moves to another place; the phase counter then
		// reads 2 of 5.
		Assert.NotEqual(place.placeId, Current.placeId);
		Assert.Equal(Current.cityName, Text("PP_HitButton/Text"));
		Assert.Equal("2/5", Text("PlayPanel/Panel_bottom/hGropu_pasek/right_vGroup/rigth_bottom_bar_hGroup/GO_phase/GameObject/Text"));
	}

	[Fact]
	public void Five_places_make_a_round_and_the_next_round_adds_distance_and_a_border_charge()
	{
		Play();
		// Five exact hits each followed by Continue complete the first round of five places and
		// bring up the round panel.
		for (int i = 0; i < 5; i++) { ShootAtPlace(); Continue(); }
		Assert.True(Shown("RoundPanel"));
		Assert.Equal("Round 2", Text("RoundPanel/Text_roundNb"));
		Assert.Equal("+500 km, +1 ", Text("RoundPanel/Text_roundDistPlus"));
		float before = Game.GetDistanceLeft();
		Do("call GameCTR_GO Sub100km", "wait 6");
		// Worked case: with 10000 left, Sub100km takes floor(10000 / 2) = 5000, leaving 5000, and
		// the round bonus adds 500 for 5500; the Min caps the sum at 10000.
		Assert.Equal(Mathf.Min(10000, before - Mathf.FloorToInt(before / 2) + 500), Game.GetDistanceLeft());
		// The round bonus also adds one border charge to the starting 10.
		Assert.Equal("11", Text("PlayPanel/Text_borders"));
	}

	[Fact]
	public void The_game_ends_when_the_distance_runs_out_and_keeps_last_and_best_score()
	{
		Play();
		ShootAtPlace();
		int points;
		Continue();
		// Trace of the halving from about 10000: 5000, 2500, 1250, 625, 313. The next shot at the
		// screen centre must then miss by more than is left, which the following assertion checks.
		for (int i = 0; i < 5; i++) Do("call GameCTR_GO Sub100km");
		Shoot();
		Assert.True(Game.GetDistanceLeft() <= 0);
		points = Game.GetGamePoints();
		// The game-over and progress panels only appear after the four seconds waited here.
		Do("wait 4");
		Assert.True(Shown("GameOverPanel") && Shown("ProgressPanel"));
		Assert.Equal(points.ToString(), Text("GameOverPanel/Text_Points"));
		Assert.Equal("Capitals", Text("GameOverPanel/Text_Category"));

		// Closing the dark overlays lands on the category panel, where the finished game's points
		// now show as both last and best score.
		Do("call GUImanager_GO DarkPanelNotNeeded true", "wait 1");
		Assert.Equal(points.ToString(), Text("MP_oC_lastBestStats/Last_vGroup/Text_lastVal"));
		Assert.Equal(points.ToString(), Text("MP_oC_lastBestStats/Best_vGroup/Text_bestVal"));
	}

	[Fact]
	public void Enough_points_show_the_level_unlocked_panel()
	{
		Open("icon-capitals");
		// One Add100_points before playing, plus the points of an exact hit, is enough here to
		// reach level 2, which the unlocked panel reports as 2/10.
		Do("call GUImanager_GO Add100_points", "call GUImanager_GO OpenPlayPanel", "wait 2");
		ShootAtPlace();
		Assert.True(Shown("UnblockedPanel"));
		Assert.Equal("Capitals", Text("UnblockedPanel/Text_CatName"));
		Assert.Equal("2/10", Text("UnblockedPanel/Text_CatLevel"));
	}

	[Fact]
	public void Leaving_a_game_goes_back_to_the_category_and_requests_an_interstitial()
	{
		Play();
		Do("key Escape");
		Assert.False(Game.IsGameMode());
		Assert.True(Shown("MP_oneCat"));
		// The dark advert background shows at once on leaving and is gone after two seconds, by
		// which time the console must hold the interstitial line and no failure line.
		Assert.True(Host.Find("AdvBackgroundPanel").activeSelf);
		Do("wait 2");
		Assert.False(Host.Find("AdvBackgroundPanel").activeSelf);
		Assert.Contains("[ads] interstitial shown", Printed);
		Assert.DoesNotContain("no interstitial to show", Printed);
	}

	[Fact]
	public void Dragging_turns_the_globe_with_its_sound_and_it_spins_when_idle()
	{
		Transform rotator = Host.Find("rotator").transform;
		Quaternion start = rotator.rotation;
		Do("mouse 640 360");
		// Thirteen mouse moves drag 260 pixels to the right; the globe must turn by more than 20
		// degrees, and the drag sound must still be playing after release.
		for (int x = 660; x <= 900; x += 20) Do($"mouse {x} 360");
		Do("release");
		Assert.True(Quaternion.Angle(start, rotator.rotation) > 20);
		Assert.True(Get<AudioSource>("earth/audioCont").isPlaying);

		Quaternion still = rotator.rotation;
		// Seven idle seconds later the rotator must have moved again by itself.
		Do("wait 7");
		Assert.True(Quaternion.Angle(still, rotator.rotation) > 1);
	}

	[Fact]
	public void On_a_phone_a_finger_turns_the_globe_places_the_guess_and_two_pinch_the_zoom()
	{
		// The mobile flag switches the game to touch input; it is cleared again by the next test's
		// constructor.
		Application.isMobilePlatform = true;
		Play();
		Transform rotator = Host.Find("rotator").transform, camera = Host.Find("MainCamera").transform;
		Quaternion start = rotator.rotation;
		// A single-finger drag both turns the globe and, on lift, places the guess and enables the
		// hit button.
		Do("touch 600 300", "touch 640 320", "touch 680 340", "lift");
		Assert.True(Quaternion.Angle(start, rotator.rotation) > 5);
		Assert.True(Host.Find("HitPoint").activeSelf);
		Assert.True(Get<Button>("PP_HitButton").interactable);

		float z = camera.localPosition.z;
		// The two fingers widen from 300 to 320 pixels apart, and the camera's local z must grow
		// by the same 20.
		Do("touch 500 300 800 300", "touch 490 300 810 300", "lift");
		Near(z + 20, camera.localPosition.z, 0.01f);
	}

	[Fact]
	public void The_zoom_button_moves_the_camera_in_and_out()
	{
		Play();
		Transform camera = Host.Find("MainCamera").transform;
		Do("call MainCamera CameraZoomToggle", "wait 1");
		// The toggle alternates the camera between local z -80 and -130.
		Near(-80, camera.localPosition.z, 0.01f);
		Do("call MainCamera CameraZoomToggle", "wait 1");
		Near(-130, camera.localPosition.z, 0.01f);

		Do("mouse 700 300", "release", "call MainCamera CameraZoomToggle", "wait 1");
		Near(-80, camera.localPosition.z, 0.01f);
		// With a guess placed, zooming in also turns the rig so the camera looks straight at the
		// hit point: its back vector lies within a degree of the point's direction from the
		// centre.
		Assert.True(AngleBetween(-camera.forward, Host.Find("HitPoint").transform.position) < 1);
	}

	[Fact]
	public void Border_highlight_spends_a_charge_and_shows_with_the_details()
	{
		Play();
		Assert.Equal("10", Text("PlayPanel/Text_borders"));
		// One press spends a charge (10 to 9) and raises the border tint's alpha to about 0.35.
		Do("call GUImanager_GO ToggleBordersButton", "wait 1");
		Assert.Equal("9", Text("PlayPanel/Text_borders"));
		Near(0.35f, BordersTint.a, 0.03f);

		// Five seconds after Run2SecondBorders the tint has faded fully out, and a shot brings it
		// back without spending a charge.
		Do("call GUImanager_GO Run2SecondBorders", "wait 5");
		Near(0f, BordersTint.a, 0.03f);
		Shoot();
		Near(0.35f, BordersTint.a, 0.03f);

		// A press while they show spends nothing and keeps the button free, and borders turned on
		// as the next place fades them out stay shown.
		Do("call GUImanager_GO ToggleBordersButton", "call GameCTR_GO FinishCheckPhase", "call GUImanager_GO ToggleBordersButton", "wait 2");
		// Count: 555 spent one (9), the press while shown spent none and the press after
		// FinishCheckPhase spent one, giving 8.
		Assert.Equal("8", Text("PlayPanel/Text_borders"));
		Near(0.35f, BordersTint.a, 0.03f);
	}

	[Fact]
	public void Expert_difficulty_gives_five_border_charges_and_does_not_turn_to_the_place()
	{
		Play();
		Camera cam = Camera.main;
		// On the default difficulty a new place is turned to within 30 degrees of where the camera
		// looks.
		Assert.True(AngleBetween(cam.transform.forward * -1, PlacePosition(Current.placeId)) < 30);

		// Escape leaves the game first because the difficulty button is pressed from the category
		// panel.
		Do("key Escape", "call GUImanager_GO ToggleDiffButton");
		Assert.True(Host.Find("DiffButton/ButtonDiffExpert").activeSelf);
		Quaternion before = Host.Find("rotator").transform.rotation;
		Do("call GUImanager_GO OpenPlayPanel", "wait 2");
		Assert.Equal("5", Text("PlayPanel/Text_borders"));
		// On expert the rotator stays within a degree of where it was, so the globe is not turned
		// to the place.
		Assert.True(Quaternion.Angle(before, Host.Find("rotator").transform.rotation) < 1);
	}

	[Fact]
	public void A_language_button_switches_texts_categories_and_pins()
	{
		Do("call GUImanager_GO OpenLanguagePanel");
		string row = "LanguagePanel/langs_grid_v/langs_hor_group1/";
		Assert.Equal("English", Text(row + "Button1/Text"));
		Assert.Equal("Polski", Text(row + "Button2/Text"));

		Do($"call {row}Button2 SendLanguage");
		Assert.Equal("Stolice", CategoryButtons()[0]);
		Assert.True(Shown("MainPanel"));
		// Switching language also renames the pins with the city names in that language.
		Assert.Equal("SimplePin_Warszawa", Loader.PlacesDict["cap--warsaw"].placePin.name);
		Open("icon-capitals");
		Assert.Equal("Poziom 1", Text("MP_oC_lev/Text_level"));
	}

	[Fact]
	public void The_statistics_panel_lists_shots_and_average_distances_and_colours_the_pins()
	{
		Play();
		string shot = Current.placeId;
		Shoot();
		float km = Game.GetLastDistance();
		Do("key Escape", "call GUImanager_GO OpenStatsPanel");

		// Each column is one text with a line per place, in CityDataList order; Lines drops empty
		// entries such as a trailing newline.
		string[] names = Lines(Text("StatisticsPanel/ScrollRect/Content/Text_name"));
		string[] counts = Lines(Text("StatisticsPanel/ScrollRect/Content/Text_shootCount"));
		string[] distances = Lines(Text("StatisticsPanel/ScrollRect/Content/Text_shootAvDist"));
		int row = Loader.CityDataList.FindIndex(p => p.placeId == shot);
		// Twenty-one rows are expected: the shot place has one shot and an average equal to its
		// only distance rounded, and the other 20 show zero shots.
		Assert.Equal(21, names.Length);
		Assert.Equal(Loader.CityDataList[row].cityName + " (" + Loader.PlacesDict[shot].countryId + ") ", names[row]);
		Assert.Equal("1", counts[row]);
		Assert.Equal(Mathf.RoundToInt(km).ToString(), distances[row]);
		Assert.Equal(20, counts.Count(c => c == "0"));
		// Pins of places never shot are a 30 percent grey; the first row is used unless it is the
		// shot place, in which case the second is.
		Assert.Equal(Color.Lerp(Color.black, Color.white, 0.3f), PinColor(Loader.CityDataList[row == 0 ? 1 : 0].placeId));
		Assert.NotEqual(Color.Lerp(Color.black, Color.white, 0.3f), PinColor(shot));
	}

	[Fact]
	public void The_progress_panel_counts_open_levels_and_shows_dots_per_category()
	{
		Do("call GUImanager_GO OpenProgressPanel");
		Assert.True(Shown("ProgressPanel"));
		// With fresh prefs, 6 levels are open out of 85 in all.
		Assert.Equal("6", Text("ProgressPanel/ScrollWindow/Content/Text_unbl"));
		Assert.Equal("/85", Text("ProgressPanel/ScrollWindow/Content/Text_all"));
		string dots = "ProgressPanel/ScrollWindow/Content/BackGr_image/dots_icon-capitals/";
		// The first capitals dot is yellow for its open level, the second grey for a closed one.
		Assert.Equal(Color.yellow, Get<RawImage>(dots + "dot1").color);
		Assert.Equal(Color.gray, Get<RawImage>(dots + "dot2").color);

		Do("call GUImanager_GO CloseProgressPanel");
		Assert.False(Shown("ProgressPanel"));
		Assert.True(Shown("LanguageButton"));
		Do("call GUImanager_GO OpenUnblockingCategory");
		Assert.True(Shown("ProgressPanel"));
	}

	[Fact]
	public void A_locked_category_unlocks_by_facebook_twitter_or_purchase()
	{
		foreach (string method in new[] { "OpenCategoryByFacebook", "OpenCategoryByTwitter", "BuyCategory" })
		{
			// FlushSavedData runs before each method so Mountains is locked again and each unlock
			// path is tested from the same start.
			Do("call GUImanager_GO FlushSavedData");
			Open("icon-mountains");
			Assert.False(Get<Button>("MP_oC_PBB_ButtonPlay").interactable);
			Do("call GUImanager_GO " + method);
			Assert.Equal("Level 1", Text("MP_oC_lev/Text_level"));
			Assert.True(Get<Button>("MP_oC_PBB_ButtonPlay").interactable);
		}
		Assert.Contains("OpenURL https://www.facebook.com/", Printed);
		Assert.Contains("OpenURL https://twitter.com/", Printed);
	}

	[Fact]
	public void Level_and_reset_buttons_raise_reset_and_flush_the_progress()
	{
		Open("icon-capitals");
		// Two Add100_points raise capitals to level 2; the reset puts it back at level 1 with the
		// full 500 to go.
		Do("call GUImanager_GO Add100_points", "call GUImanager_GO Add100_points");
		Assert.Equal("Level 2", Text("MP_oC_lev/Text_level"));
		Do("call GUImanager_GO ResetOneCategoryPoints");
		Assert.Equal("Level 1", Text("MP_oC_lev/Text_level"));
		Assert.Equal("500 to Level 2", Text("MP_oC_lev/Text_levelVal"));

		// After FlushSavedData the level reached by the two new calls is gone as well.
		Do("call GUImanager_GO Add100_points", "call GUImanager_GO Add100_points", "call GUImanager_GO FlushSavedData");
		Open("icon-capitals");
		Assert.Equal("Level 1", Text("MP_oC_lev/Text_level"));
	}

	[Fact]
	public void A_beaten_record_shows_the_new_record_panel_and_the_rate_prompt_at_game_over()
	{
		// A saved record of 1 is written before Start so the rebuilt game reads it and the first
		// real score beats it.
		PlayerPrefs.SetInt("icon-capitals_recordScore", 1);
		PlayerPrefs.Save();
		Start();
		Play();
		ShootAtPlace();
		Assert.True(Shown("NewRecordPanel"));
		Assert.Equal("New Record !!!", Text("NewRecordPanel/Text_NR"));
		Continue();
		for (int i = 0; i < 5; i++) Do("call GameCTR_GO Sub100km");
		Shoot();
		Do("wait 4");
		Assert.True(Host.Find("RateMePanel").activeSelf);
		Assert.Equal("Rate this game", Text("RateMePanel/ButtonRate/Text_RateMe"));

		Do("call GUImanager_GO RatePanel_rate");
		Assert.False(Host.Find("RateMePanel").activeSelf);
		Assert.True(Loader.AlreadyRated());
		Do("call GUImanager_GO OpenGooglePlay", "call GUImanager_GO OpenFacebookPage", "call GUImanager_GO OpenTwitterPage");
		// Splitting on the URL gives one more piece than there are occurrences, so the assertion
		// counts exactly two openings of the store page.
		Assert.Equal(2, Printed.Split("OpenURL https://play.google.com/").Length - 1);
		Assert.Contains("OpenURL https://www.facebook.com/", Printed);
		Assert.Contains("OpenURL https://twitter.com/", Printed);
	}

	[Fact]
	public void Escape_goes_back_then_quits_and_F4_saves_and_quits()
	{
		Open("icon-capitals");
		// The first Escape goes from a category back to the list; only the second, from the list,
		// requests quit.
		Do("key Escape");
		Assert.True(Shown("MP_allCat"));
		Assert.False(Application.quitRequested);
		Do("key Escape");
		Assert.True(Application.quitRequested);

		Start();
		Do("call GUImanager_GO OpenCategoryPanel icon-usa", "call GUImanager_GO Add100_points", "call GUImanager_GO Add100_points");
		// The prefs file is deleted so the line found afterwards can only come from the save F4
		// makes; it stores key, tab, value per line.
		File.Delete(prefsFile);
		Do("key F4");
		Assert.True(Application.quitRequested);
		Assert.Contains("icon-usa_levelOpen\t2", File.ReadAllText(prefsFile));
	}

	[Fact]
	public void Each_finished_round_posts_its_shots_to_the_stats_server()
	{
		// Port 0 lets the system pick a free port; the proxy then sends the game's request to this
		// listener with an absolute URI, as the StartsWith below expects.
		var server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		IWebProxy proxy = HttpClient.DefaultProxy;
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
		try
		{
			Play();
			for (int i = 0; i < 5; i++) { ShootAtPlace(); Continue(); }
			// The post is sent after the fifth place of the round; up to ten seconds are allowed
			// for it to connect.
			Assert.True(System.Threading.SpinWait.SpinUntil(server.Pending, 10000));
			using var client = server.AcceptTcpClient();
			var stream = client.GetStream();
			stream.ReadTimeout = 10000;
			var request = new StringBuilder();
			var buffer = new byte[65536];
			while (!request.ToString().Contains("json=")) request.Append(Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer)));
			stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\n\r\nOK"));
			string head = request.ToString();
			// Content-Length counts bytes, so the body after the blank line is measured as UTF-8
			// bytes and read until it reaches that size.
			int length = int.Parse(head.Split("Content-Length: ")[1].Split('\r')[0]);
			while (Encoding.UTF8.GetByteCount(head.Substring(head.IndexOf("\r\n\r\n") + 4)) < length)
				head += Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer));
			Assert.StartsWith("POST http://en.stats-host.example/globe-master/stats/", head);
			// The body is a form, so the part after json= is URL-decoded before parsing as JSON.
			string json = WebUtility.UrlDecode(head.Substring(head.IndexOf("json=") + 5));
			using var doc = JsonDocument.Parse(json);
			Assert.Equal("en", doc.RootElement.GetProperty("lang").GetString());
			Assert.Equal(5, doc.RootElement.GetProperty("shots").GetArrayLength());
			// Each of the round's five places was shot exactly once.
			Assert.All(doc.RootElement.GetProperty("shots").EnumerateArray(), s => Assert.Equal(1, s.GetProperty("shot").GetInt32()));
		}
		finally
		{
			// The proxy is restored even on failure so later tests go to the closed port again.
			HttpClient.DefaultProxy = proxy;
			server.Stop();
		}
		// Waits until every request still in flight has ended, within ten seconds.
		Assert.True(WWW.WaitForRequests(TimeSpan.FromSeconds(10)));
	}

	[Fact]
	public void Session_screens_and_events_reach_the_analytics()
	{
		Play();
		// Escape leaves the game, ShowMainPanel returns to the list and a second Escape quits,
		// which ends the session.
		Do("key Escape", "call GUImanager_GO ShowMainPanel", "key Escape");
		Assert.Contains("[analytics] session start", Printed);
		Assert.Contains("[analytics] screen: Main Menu", Printed);
		Assert.Contains("[analytics] screen: Category Panel - icon-capitals UNLOCKED", Printed);
		Assert.Contains("[analytics] event: Play event / new game / icon-capitals / 1", Printed);
		Assert.Contains("[analytics] session stop", Printed);
	}

	[Fact]
	public void Sub100km_halves_the_distance_left()
	{
		Play();
		Do("call GameCTR_GO Sub100km", "wait 3");
		// The halving takes 10000 to 5000 and then to 2500.
		Assert.Equal("5000", DistanceLeft);
		Do("call GameCTR_GO Sub100km", "wait 3");
		Assert.Equal("2500", DistanceLeft);
		// The slider shows the share of 10000 left, 2500 / 10000 = 0.25, and its fill turns a
		// light red.
		Assert.Equal(0.25f, Get<Slider>("PlayPanel/Panel_Round_distLeft/Slider_distLeft").value);
		Assert.Equal(new Color(1f, 0.5f, 0.5f, 1f), Get<Image>("PlayPanel/Panel_Round_distLeft/Slider_distLeft/Fill Area/Fill").color);
	}

	[Fact]
	public void Levels_points_scores_and_shot_statistics_survive_a_restart()
	{
		Open("icon-capitals");
		Do("call GUImanager_GO Add100_points", "call GUImanager_GO Add100_points", "call GUImanager_GO OpenPlayPanel", "wait 2");
		string place = Current.placeId;
		Shoot();
		float km = Game.GetLastDistance();
		int points = Game.GetGamePoints();

		// Start rebuilds the scene over the same prefs file, so every value checked next had to be
		// saved and loaded.
		Start();
		Open("icon-capitals");
		Assert.Equal("Level 2", Text("MP_oC_lev/Text_level"));
		Assert.Equal(points.ToString(), Text("MP_oC_lastBestStats/Best_vGroup/Text_bestVal"));
		Assert.Equal(1, Loader.PlacesDict[place].GetShootCount());
		// After one shot the average distance is that shot's distance.
		Near(km, Loader.PlacesDict[place].GetShootAvDist(), 0.01f);
	}

	[Fact]
	public void The_swipeCamera_scene_turns_the_rig_by_a_one_finger_swipe()
	{
		Start("swipeCamera");
		// A swipe 30 pixels right and 10 down must turn the rig by 20 to 30 degrees of yaw and 5
		// to 10 of pitch.
		Do("touch 100 100", "touch 130 110", "wait 2");
		Vector3 e = Host.Find("rotator").transform.eulerAngles;
		Assert.InRange(e.x, 5, 10);
		Assert.InRange(e.y, 20, 30);
	}

	[Fact]
	public void The_swipeCamera2_scene_orbits_with_momentum_pinches_and_zooms_to_a_tap()
	{
		Start("swipeCamera2");
		Transform rotator = Host.Find("rotator").transform, camera = Host.Find("MainCamera").transform;
		// Eleven touches drag 100 pixels to the right; after lift the yaw must lie in 10 to 90
		// degrees and keep growing for a second.
		for (int x = 500; x <= 600; x += 10) Do($"touch {x} 360");
		Do("lift");
		float yaw = rotator.eulerAngles.y;
		Assert.InRange(yaw, 10, 90);
		Do("wait 1");
		Assert.True(rotator.eulerAngles.y > yaw);

		// The fingers widen from 300 to 400 pixels apart; the camera's local z must end 20 above
		// -140.
		Do("touch 500 300 800 300", "touch 450 300 850 300", "lift");
		Near(-140 + 20, camera.localPosition.z, 0.01f);

		// A short tap at the centre zooms to local z -70, and ZoomPoint must sit on the globe's
		// surface, 50 from its centre.
		Do("wait 1", "touch 640 360", "wait 0.1", "lift", "wait 1.5");
		Near(-70, camera.localPosition.z, 0.01f);
		Near(50, Host.Find("ZoomPoint").transform.position.magnitude, 0.01f);
	}
}
