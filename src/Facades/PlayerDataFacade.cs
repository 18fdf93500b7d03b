/*
 * Stores the player's audio switches, xp and per-level figures in PlayerPrefs, and works out level
 * unlocking and medals from the stored kill counts through LevelDataFacade. The upgrade stats
 * damage, speed and lives are child neurons fetched by name, and a stat counts as maxed once its
 * integer value reaches its "max" attribute. The facade registers itself as
 * Facades<PlayerDataFacade>.Instance only when it gets the initialise message, so other code can
 * reach it that way only after that.
 */
using System;
using DeepThought;
using UnityEngine;

/// <summary>
/// The player's settings and figures, kept in PlayerPrefs; damage, speed and lives are child
/// neurons with a max attribute.
/// </summary>
public class PlayerDataFacade : Neuron
{
	public PlayerDataFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {}

	public bool MusicOn {
		// A missing key reads as 1, so music and sound effects start switched on for a new player.
		get { return PlayerPrefs.GetInt("MusicOn", 1) == 1; }
		set {
			PlayerPrefs.SetInt("MusicOn", value ? 1 : 0);
			// The audio facade may not be registered yet; in that case the pref is still written,
			// and the music is simply not refreshed now.
			if (Facades<AudioFacade>.Instance != null) Facades<AudioFacade>.Instance.RefreshMusic();
		}
	}

	public bool SfxOn {
		get { return PlayerPrefs.GetInt("SfxOn", 1) == 1; }
		set { PlayerPrefs.SetInt("SfxOn", value ? 1 : 0); }
	}

	public Neuron damage { get { return getChild("damage"); } }
	public Neuron speed { get { return getChild("speed"); } }
	public Neuron lives { get { return getChild("lives"); } }

	public bool hasMaxedAllStats { get { return IsMaxed(damage) && IsMaxed(speed) && IsMaxed(lives); } }

	bool IsMaxed(Neuron stat)
	{
		// The attribute is parsed on every call, and int.Parse throws if it is not a number; e.g.
		// a value of 3 with max "3" counts as maxed.
		return stat.Value.Int >= int.Parse(stat.attributes["max"]);
	}

	public int totalxp { get { return PlayerPrefs.GetInt("xp", 0); } }

	public void AddXp(int xp)
	{
		PlayerPrefs.SetInt("xp", totalxp + xp);
	}

	public void RecordLevelStats(int level, int kills, int pickups, float time)
	{
		// The per-level key is "killsLevel" plus the number, e.g. "killsLevel2". Each call adds to
		// the stored totals, so recording the same run twice counts it twice.
		PlayerPrefs.SetInt("killsLevel" + level, GetCumulativeKillsForWorld(level) + kills);
		PlayerPrefs.SetInt("killsTotal", GetCumulativeKillsForAll() + kills);
		PlayerPrefs.SetInt("pickupsTotal", GetCumulativePickupsForAll() + pickups);
		PlayerPrefs.SetFloat("timePlayed", PlayerPrefs.GetFloat("timePlayed", 0) + time);
	}

	public int GetCumulativeKillsForWorld(int level)
	{
		return PlayerPrefs.GetInt("killsLevel" + level, 0);
	}

	public int GetCumulativeKillsForAll()
	{
		return PlayerPrefs.GetInt("killsTotal", 0);
	}

	public int GetCumulativePickupsForAll()
	{
		return PlayerPrefs.GetInt("pickupsTotal", 0);
	}

	public string GetCumulativeTimeReadable()
	{
		TimeSpan time = TimeSpan.FromSeconds(PlayerPrefs.GetFloat("timePlayed", 0));
		// The hours come from TotalHours, so they go past 24; e.g. 90061 seconds gives "25:01:01".
		return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
	}

	/// <summary>
	/// The highest medal for the level's total kills: Locked below Bronze.
	/// </summary>
	public LevelDataFacade.Medal GetMedal(int level)
	{
		return Facades<LevelDataFacade>.Instance.GetHighestMedalForKills(level, GetCumulativeKillsForWorld(level));
	}

	public bool IsLevelUnlocked(int level)
	{
		// Level 1 is always open. Level n needs at least Bronze on level n-1, which relies on
		// Locked sorting below Bronze in the Medal enum.
		return level == 1 || GetMedal(level - 1) >= LevelDataFacade.Medal.Bronze;
	}

	public int GetKillsRequiredByNextMedal(int level)
	{
		LevelDataFacade.Medal medal = GetMedal(level);
		if (medal == LevelDataFacade.Medal.Gold) return 0;
		// Below Bronze the target is Bronze, otherwise the next enum value. Gold has already
		// returned 0 above, so medal + 1 never steps past Gold; e.g. at Bronze with Silver at 50
		// kills and 30 kills done, the result is 20.
		LevelDataFacade.Medal next = medal < LevelDataFacade.Medal.Bronze ? LevelDataFacade.Medal.Bronze : medal + 1;
		return Facades<LevelDataFacade>.Instance.GetKillsRequiredForMedal(level, next) - GetCumulativeKillsForWorld(level);
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		if (messageItem.getName() == INITIALISE_STRING) Facades<PlayerDataFacade>.Register(this);
	}
}
