/*
 * Gives access to per-level data kept in a neuron tree under levels/levelN, including localisation
 * keys and the kill counts needed for each medal. The facade registers itself for global lookup
 * when it receives the initialise message.
 */
using UnityEngine;
using System;
using DeepThought;

public class LevelDataFacade : Neuron {

	/// <summary>
	/// The value names are also used as child property names by GetKillsRequiredForMedal, so
	/// renaming one changes which data is read.
	/// </summary>
	public enum Medal {
		Locked,
		None,
		Bronze,
		Silver,
		Gold
	}

	public LevelDataFacade (Neuron parent, CreationParameters parameters): base (parent, parameters) {}
	
	public Neuron GetLevel(int levelNumber) {
		return getNeuron(String.Format("levels/level{0}", levelNumber));
	}
	
	public string GetLevelStringIDRel(int levelNumber) {
		return String.Format("levelName{0}", levelNumber.ToString());
	}

	/// <summary>
	/// The same key as GetLevelStringIDRel, with the MainMenu. prefix added.
	/// </summary>
	public string GetLevelStringID(int levelNumber) {
		return String.Format("MainMenu.levelName{0}", levelNumber.ToString());
	}

	public string GetLevelName(int levelNumber) {
		return Facades<LocalisationFacade>.Instance.GetStringOrEmpty(GetLevelStringID(levelNumber));
	}

	private int GetLevelProperty(int level, string property) {
		return GetLevel(level).getChild(property).Value.Int;
	}
	
	public int GetKillsRequiredForMedal(int level, Medal medal) {
		return GetLevelProperty(level, medal.ToString());
	}

	/// <summary>
	/// Checks the medals from highest to lowest and returns the first whose threshold is met. For
	/// example, with thresholds of 10, 30 and 50, 35 kills give Silver. Fewer kills than the Bronze
	/// threshold give Locked, not None.
	/// </summary>
	public Medal GetHighestMedalForKills(int level, int kills) {
		if (kills >= GetKillsRequiredForMedal(level, Medal.Gold)) return Medal.Gold;
		if (kills >= GetKillsRequiredForMedal(level, Medal.Silver)) return Medal.Silver;
		if (kills >= GetKillsRequiredForMedal(level, Medal.Bronze)) return Medal.Bronze;
		return Medal.Locked;
	}

	public override void onMessage (Neuron messageItem, Neuron resultItem)
	{


		base.onMessage (messageItem, resultItem);
		
		string messageName = messageItem.getName();
		switch (messageName)
		{
			case INITIALISE_STRING:
			   Facades<LevelDataFacade>.Register(this);     
			   break;						
			default:
			   break;						
		}

	}
}
