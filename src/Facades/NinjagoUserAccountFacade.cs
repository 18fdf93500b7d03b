using DeepThought;
using UnityEngine;

/// <summary>
/// The game's user account: saving the game keeps the player's figures.
/// </summary>
public class NinjagoUserAccountFacade : UserAccountFacade
{
	public NinjagoUserAccountFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {}

	public void SaveGame()
	{
		PlayerPrefs.Save();
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		if (messageItem.getName() == INITIALISE_STRING) Facades<NinjagoUserAccountFacade>.Register(this);
	}
}
