/*
 * Checks the game's scoring, round picking, level unlocking, records, statistics, message lookup,
 * place details, pins and exit rules against concrete numbers. Most tests start a game or open a
 * category through the inherited helpers, then drive objects with scripted "call", "mouse", "key"
 * and "wait" commands and read UI texts by path. The waits give the scene time to update before
 * each assertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests : GameTest
{
	[Fact]
	public void The_guess_angle_gives_points_in_bands_and_marks_the_hit_ring()
	{
		Play();
		// Each tuple holds an angle, the points expected for it, and the ring that should be lit.
		// Pairs such as 1.1 and 1.125 sit on either side of a band edge. Ring 10 matches no ring
		// from 0 to 5, so at 20.25 every ring stays gray.
		var bands = new (float alfa, int points, int ring)[] { (1.1f, 20, 5), (1.125f, 10, 0), (6.7f, 4, 1), (6.75f, 3, 2), (15.7f, 2, 3), (20.2f, 1, 4), (20.25f, 0, 10) };
		foreach (var (alfa, points, ring) in bands)
		{
			Loader.CreateOnePointerPin(Current);
			Do("wait 0.1");
			Loader.SetPointerAlfa(alfa);
			Assert.Equal(points, Game.GetLastRingPoints());
			Loader.ShowPointerPin();
			Do("wait 1");
			Transform pin = Host.Find("PointerPin_" + Current.cityName).transform;
			for (int i = 0; i <= 5; i++)
			{
				// Only the hit ring changes colour: ring 5 turns red, any other hit ring turns
				// yellow, and the rest stay gray.
				Color expected = i != ring ? Color.gray : ring == 5 ? Color.red : Color.yellow;
				Assert.Equal(expected, pin.Find("ring" + i).GetComponent<Renderer>().material.color);
			}
			Assert.Equal("+" + points, Text("Tracer_GO/Tracer/Sphere/Canvas_tracer/Text_points"));
		}
	}

	[Fact]
	public void The_tracer_lays_a_pin_every_200_km_and_counts_the_whole_distance()
	{
		Play();
		Shoot();
		float km = Game.GetLastDistance();
		// Distance is scaled by 40030.176/40076.734, divided by 200 and floored. For 1000 km that
		// gives 998.84/200 = 4.99, so 4 active pins are expected.
		Assert.Equal(Mathf.FloorToInt(km * 40030.176f / 40076.734f / 200f), Engine.Objects.Count(o => o.name == "TracerPinPRFB(Clone)" && o.activeSelf));
		// The "00" format pads the distance to at least two digits and rounds it, so 7.4 km reads
		// "-07 km".
		Assert.Equal("-" + km.ToString("00") + " km", Text("Tracer_GO/Tracer/Sphere/Canvas_tracer/Text_distance"));
	}

	[Fact]
	public void Rounds_pick_five_new_places_and_every_third_round_raises_the_points_factor()
	{
		Play();
		var rounds = new List<string[]>();
		for (int round = 1; round <= 7; round++)
		{
			string[] ids = RoundIndexes().Select(i => Loader.CityDataList[i].placeId).ToArray();
			Assert.Equal(5, ids.Distinct().Count());
			// Skip with a negative count skips nothing, so the first three rounds compare against
			// every earlier round.
			foreach (var earlier in rounds.Skip(rounds.Count - 3)) Assert.Empty(ids.Take(4).Intersect(earlier));
			// The fifth pick must have the highest difficulty among places outside the first four.
			// Among places of that difficulty it must have the fewest shots.
			var others = Loader.CityDataList.Where(p => !ids.Take(4).Contains(p.placeId)).ToList();
			int hardest = others.Max(p => p.difficulty);
			Assert.Equal(hardest, Loader.CityDataList[RoundIndexes()[4]].difficulty);
			Assert.Equal(others.Where(p => p.difficulty == hardest).Min(p => Loader.PlacesDict[p.placeId].GetShootCount()), Loader.PlacesDict[ids[4]].GetShootCount());
			rounds.Add(ids);
			// Rounds 1–3 give factor 1, rounds 4–6 give 2, and round 7 gives 3. At difficulty 2 in
			// round 4, each shot adds 20·2·2 = 80 points.
			int factor = (round - 1) / 3 + 1;
			for (int attempt = 0; attempt < 5; attempt++)
			{
				int before = Game.GetGamePoints(), difficulty = Current.difficulty;
				ShootAtPlace();
				Assert.Equal(20 * difficulty * factor, Game.GetGamePoints() - before);
				Continue();
			}
			// Once round 3 ends, the panel already announces the doubled factor for round 4.
			if (round == 3) Assert.Equal("Points ×2", Text("RoundPanel/Text_roundPoints"));
		}
	}

	[Fact]
	public void The_last_place_of_a_round_is_of_the_highest_open_difficulty()
	{
		Open("icon-capitals");
		// Four calls add 400 points. That opens level 4 and lets the last pick reach difficulty 4.
		for (int i = 0; i < 4; i++) Do("call GUImanager_GO Add100_points");
		Do("call GUImanager_GO OpenPlayPanel");
		Assert.Equal(4, Loader.AllowedTTPattern["icon-capitals"].levelOpen);
		Assert.Equal(4, Loader.CityDataList[RoundIndexes()[4]].difficulty);
		Assert.Equal(new[] { 1, 2, 3, 4 }, Loader.CityDataList.Select(p => p.difficulty).Distinct().OrderBy(d => d));
	}

	[Fact]
	public void Points_open_levels_in_turn_up_to_the_last_and_reveal_hidden_categories()
	{
		ThemesTicks capitals = Loader.AllowedTTPattern["icon-capitals"], mountains = Loader.AllowedTTPattern["icon-mountains"];
		// With 1200 points the category climbs to level 3 and keeps 200. Mountains stays closed
		// because capitals has not yet reached its last level.
		capitals.themePoints = 1200;
		Loader.UnlockCategoriesIfNeeded();
		Assert.Equal(3, capitals.levelOpen);
		Assert.Equal(200, capitals.themePoints);
		Assert.Equal(new[] { 1, 1, 1, 1, 2 }, capitals.tickTab.Take(5));
		Assert.True(Shown("UnblockedPanel"));
		Assert.Equal("3/10", Text("UnblockedPanel/Text_CatLevel"));
		Assert.Equal(0, mountains.levelOpen);

		// The points are far more than needed, yet the level stops at 10. Reaching it reveals
		// mountains at level 1, while wars1945plus stays closed.
		capitals.themePoints = 100000;
		Loader.UnlockCategoriesIfNeeded();
		Assert.Equal(10, capitals.levelOpen);
		Assert.Equal(1, mountains.levelOpen);
		Assert.Equal(1, mountains.tickTab[0]);
		Assert.Equal("Mountains", Text("UnblockedPanel/Text_CatName"));
		Assert.Equal(0, Loader.AllowedTTPattern["icon-wars1945plus"].levelOpen);
		Assert.Equal(6 + 9 + 1, Loader.AllOpenLevelsCount());
	}

	[Fact]
	public void The_record_rises_once_a_game_with_its_panel_and_the_last_score_always_changes()
	{
		Open("icon-usa");
		Loader.WriteLastAndCheckRecord(150);
		Assert.Equal(150, Loader.GetBestScore("icon-usa"));
		Assert.False(Shown("NewRecordPanel"));

		// Clearing the flag stands for a new game. Without it, the later rise to 250 would not
		// show the panel.
		Game.recordBeated = false;
		Loader.WriteLastAndCheckRecord(100);
		Assert.Equal(100, Loader.GetLastScore("icon-usa"));
		Assert.Equal(150, Loader.GetBestScore("icon-usa"));
		Loader.WriteLastAndCheckRecord(250);
		Assert.Equal(250, Loader.GetBestScore("icon-usa"));
		Assert.True(Shown("NewRecordPanel"));

		// After the panel is hidden, another rise in the same game still updates the best score
		// but does not show the panel again.
		Gui.SetPanelNONvisible(Gui.NewRecordPanel);
		Loader.WriteLastAndCheckRecord(300);
		Assert.Equal(300, Loader.GetBestScore("icon-usa"));
		Assert.False(Shown("NewRecordPanel"));
	}

	[Fact]
	public void Statistics_columns_cut_long_names_and_mark_places_never_shot()
	{
		string longName = "A name that is longer than thirty characters", thirty = new string('x', 30);
		Loader.CityDataList.Clear();
		Loader.CityDataList.Add(new PlaceLangData("en", "Capitals", "icon-capitals", longName, "cap--warsaw", "", 1));
		Loader.CityDataList.Add(new PlaceLangData("en", "Capitals", "icon-capitals", thirty, "cap--london", "", 1));
		Loader.PlacesDict["cap--warsaw"].CalculateAvarageDistance(100.4f);
		// Names over 30 characters are cut to 30 and followed by "...". A name of exactly 30 stays
		// whole. Each name carries its country code.
		Assert.Equal("A name that is longer than thi... (PL) \n" + thirty + " (GB) \n", Loader.GetStatsData(1));
		Assert.Equal("1\n0\n", Loader.GetStatsData(2));
		// The average 100.4 is shown as "100", and a place never shot shows "-".
		Assert.Equal("100\n-\n", Loader.GetStatsData(3));
	}

	[Fact]
	public void A_places_shot_count_and_average_are_kept_under_its_short_id()
	{
		// Shots of 300, 300 and 600 average to 400. The second object ends in the same "--"
		// segment, so it reads the same count and average.
		var first = new PlaceData("test--one--kept", "PL", 52f, 21f, "");
		first.CalculateAvarageDistance(300);
		first.CalculateAvarageDistance(300);
		first.CalculateAvarageDistance(600);
		var again = new PlaceData("other--kept", "PL", 52f, 21f, "");
		Assert.Equal(3, again.GetShootCount());
		Assert.Equal(400f, again.GetShootAvDist());
	}

	[Fact]
	public void A_rounds_stats_are_JSON_with_each_shot_and_close_when_the_game_ends_early()
	{
		Play();
		var hits = new List<Vector3>();
		for (int i = 0; i < 5; i++)
		{
			Vector2 p = ScreenPoint(PlacePosition(Current.placeId));
			// Aims at the target's screen point and fires. Every shot but the last is followed by
			// the check phase, which moves play to the next place.
			Do($"mouse {p.x} {p.y}", "release", "call MainCamera StartTracing");
			hits.Add(Host.Find("HitPoint").transform.position);
			if (i < 4) Do("wait 3", "call GameCTR_GO FinishCheckPhase", "wait 2");
		}
		using (var doc = JsonDocument.Parse(Game.stringToPPStats))
		{
			Assert.Equal("0", doc.RootElement.GetProperty("exp").GetString());
			var shots = doc.RootElement.GetProperty("shots").EnumerateArray().ToArray();
			Assert.Equal(5, shots.Length);
			for (int i = 0; i < 5; i++)
			{
				// Latitude and longitude are the Euler angles of the rotation from Vector3.back to
				// the hit direction, matched within 0.5 degrees.
				Vector3 angles = Quaternion.FromToRotation(Vector3.back, hits[i].normalized).eulerAngles;
				Near(angles.x, shots[i].GetProperty("lat").GetSingle(), 0.5f);
				Near(angles.y, shots[i].GetProperty("lon").GetSingle(), 0.5f);
				Assert.True(shots[i].GetProperty("dist").GetSingle() < 100);
			}
		}
		// After the round ends, five distance cuts and one more shot at the screen centre are
		// made. The rebuilt stats then hold only that single shot.
		Do("wait 3", "call GameCTR_GO FinishCheckPhase", "wait 2");
		for (int i = 0; i < 5; i++) Do("call GameCTR_GO Sub100km");
		Do("mouse 640 360", "release", "call MainCamera StartTracing");
		using (var doc = JsonDocument.Parse(Game.stringToPPStats))
			Assert.Single(doc.RootElement.GetProperty("shots").EnumerateArray());
	}

	[Fact]
	public void Messages_are_English_as_written_translated_or_marked_when_unknown()
	{
		Assert.Equal("Level", Loader.GetMessagesDictVal("Level", "en"));
		Assert.Equal("Poziom", Loader.GetMessagesDictVal("Level", "pl"));
		// A key with no translation comes back unchanged with a leading "*".
		Assert.Equal("*Nothing like it", Loader.GetMessagesDictVal("Nothing like it", "pl"));
	}

	[Fact]
	public void Place_details_show_country_credit_height_and_fit_long_names()
	{
		Open("icon-mountains");
		Do("call GUImanager_GO BuyCategory", "call GUImanager_GO OpenPlayPanel", "wait 2");
		// Swaps the current data entry for the wanted place, then hides and shows the details. The
		// two-second wait lets the texts refresh.
		void Show(string id)
		{
			Loader.CityDataList[Game.GetDataListIndex()] = Loader.PlacesLangDict["en"].Values.SelectMany(d => d.Values).SelectMany(l => l).First(p => p.placeId == id);
			Gui.Set_showPlaceDatails(false);
			Gui.ShowDataForHit(true);
			Do("wait 2");
			Gui.Set_showPlaceDatails(true);
			Gui.ShowDataForHit(false);
		}
		Show("mnt--vinson");
		Assert.Equal("Vinson Massif\n4892 m", Text("PP_HitButton/Text"));
		// Short names use font size 32. The later name, longer than 17 characters, drops to 26.
		Assert.Equal(32, Get<Text>("PP_HitButton/Text").fontSize);
		Assert.Equal("", Text("PP_ExtraField/vertical_gO/GameObject/Text2"));
		Assert.Equal("4892 m", Text("PP_ExtraField/vertical_gO/GameObject2/Text_extr"));

		Show("cap--warsaw");
		Assert.Equal("Poland", Text("PP_ExtraField/vertical_gO/GameObject/Text2"));
		Assert.Equal("photo by: J. Kowalski", Text("PP_ExtraField/vertical_gO/GameObject2/Text_extr"));

		string stanley = Loader.PlacesLangDict["en"]["Mountains"].Values.SelectMany(l => l).First(p => p.cityName.Length > 17).placeId;
		Show(stanley);
		Assert.Equal(26, Get<Text>("PP_HitButton/Text").fontSize);
	}

	[Fact]
	public void A_category_shows_its_pins_coloured_by_open_level_and_the_main_panel_hides_them()
	{
		Open("icon-capitals");
		Do("wait 1");
		var capitals = Loader.PlacesLangDict["en"]["Capitals"];
		Assert.All(capitals[1], p => Assert.True(Loader.PlacesDict[p.placeId].placePin.activeSelf));
		Assert.All(capitals[1], p => Assert.Equal(Color.yellow, PinColor(p.placeId)));
		// Pins of level 2, which is not open, use a gray 55% of the way from white to black.
		Assert.All(capitals[2], p => Assert.Equal(Color.Lerp(Color.white, Color.black, 0.55f), PinColor(p.placeId)));
		// A place outside the opened category has no active pin.
		Assert.False(Loader.PlacesDict["city--krakow"].placePin.activeSelf);

		Do("call GUImanager_GO ShowMainPanel", "wait 1");
		Assert.All(capitals[1], p => Assert.False(Loader.PlacesDict[p.placeId].placePin.activeSelf));
	}

	[Fact]
	public void Escape_does_not_leave_while_the_tracer_runs()
	{
		Play();
		// Escape is pressed while the tracer runs and the game stays on. After three seconds the
		// tracer is done and Escape leaves.
		Do("mouse 640 360", "release", "call MainCamera StartTracing", "key Escape");
		Assert.True(Game.IsGameMode());
		Do("wait 3", "key Escape");
		Assert.False(Game.IsGameMode());
	}

	[Fact]
	public void Every_category_in_both_languages_plays_long_games_at_level_one_and_the_last_level()
	{
		// Iterates a copy of the keys, so the loop does not enumerate the dictionary it passes to
		// the calls inside.
		foreach (string icon in Loader.AllowedTTPattern.Keys.ToList())
		{
			ThemesTicks theme = Loader.AllowedTTPattern[icon];
			Loader.UnBlockCategoryByCash(icon);
			foreach (string lang in new[] { "en", "pl" })
				foreach (int level in new[] { 1, theme.tickTab.Length - 1 })
				{
					theme.levelOpen = level;
					Loader.Create_BOTTP_List(lang, icon, true);
					Assert.All(Loader.CityDataList, p =>
					{
						string country = Loader.PlacesDict[p.placeId].countryId;
						// Every place's country must be "-" or a key in that language's country
						// names.
						Assert.True(country == "-" || Loader.CountryNameDict[lang].ContainsKey(country));
					});
					// Picking runs in a task with a 20-second limit, so a picking loop that never
					// ends fails the test instead of hanging it. Each of the 12 rounds marks four
					// distinct random picks as chosen, adds the hardest least-seen index, and
					// stamps all five with the round number.
					bool finished = Task.Run(() =>
					{
						for (int round = 1; round <= 12; round++)
						{
							Loader.Create_BOTTP_List(lang, icon, false);
							var picks = new List<int>();
							while (picks.Count < 4)
							{
								int i = Loader.GetRandCityDataListIndex(round);
								if (!picks.Contains(i)) { picks.Add(i); Loader.SetAlreadyChoosenB(i, true); }
							}
							picks.Add(Loader.GetHighestDiff_MostRarelySeenIndex());
							foreach (int i in picks) Loader.PlacesDict[Loader.CityDataList[i].placeId].SetLastSeenInRound(round);
						}
					}).Wait(TimeSpan.FromSeconds(20));
					Assert.True(finished, icon + " " + lang + " level " + level + " could not pick a round");
				}
		}
	}
}
