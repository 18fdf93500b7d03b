/*
 * Fills the lifetime totals each time the flow location becomes MainMenu and clears the sign-in
 * flag. After that, the first action-button press only sets the flag; later presses follow the
 * Leaderboard link.
 */
using UnityEngine;

public class StatsScreen : MonoBehaviour
{
	public GUIEd_Object totalScore;
	public GUIEd_Object totalPickups;
	public GUIEd_Object totalEnemyKills;
	public GUIEd_Object totalPlayTime;
	
	public string signInIcon;
	public string leaderboardIcon;
	
	private bool _signedIn = false;
	
	void OnLocationChange(string[] args)
	{
		if(args[0] == "MainMenu")
		{
			_signedIn = false;
			PlayerDataFacade playerFacade = Facades<PlayerDataFacade>.Instance;
			totalScore._object.guiText = playerFacade.totalxp.ToString("N0");
			totalPickups._object.guiText = playerFacade.GetCumulativePickupsForAll().ToString("N0");
			totalEnemyKills._object.guiText = playerFacade.GetCumulativeKillsForAll().ToString("N0");
			totalPlayTime._object.guiText = playerFacade.GetCumulativeTimeReadable();
		}

		
	}
	
	void Update()
	{
	}
	
	void OnActionButton()
	{
	
		// The first press after each MainMenu visit only sets the flag.
		if(_signedIn){
			Facades<FlowFacade>.Instance.FollowLink("Leaderboard");
		}
		else{
			_signedIn = true;
		}

	}
	
}
