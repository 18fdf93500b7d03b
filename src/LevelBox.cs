/*
 * One level's card in the main-menu carousel. The first Initialise caches the card's GUI children;
 * every Initialise then shows the medal and kill counts and offsets the card along x by its level.
 * MainMenu moves the container to targetX to centre a card and switches playButtonActive on and
 * off as the selection changes. PlayReleased starts the level only if the button is active, the
 * flow is at MainMenu, and the level is unlocked or the cheat is on.
 */
using UnityEngine;

public class LevelBox : MonoBehaviour
{
	/// <summary>
	/// Set in Init to 35% of the screen width. It is used both for the card's x offset and for
	/// targetX.
	/// </summary>
	[HideInInspector]
	public float spacing;
	private int _levelNumber;
	public GUIObject guiObject;
	/// <summary>
	/// The container x that centres this card, (1 - level) * spacing. For example, level 3 at width
	/// 1000 gives spacing 350 and targetX -700.
	/// </summary>
	private float _targetX;
	private Vector3 playPressPos;
	
	
	private GUIObject _locked;
	private GUIObject _bronze;
	private GUIObject _silver;
	private GUIObject _gold;
	private GUIObject _enemiesKilledLbl;
	private GUIObject _enemiesKilledLbl_Gold;
	private GUIObject _enemiesNeededLbl;
	private GUIObject _enemiesTextGold;
	private GUIObject _enemiesText;
	private GUIObject _lvlNameLabel;
	private bool hasInited = false;
	public int levelNumber
	{
		get { return _levelNumber; }
	}
	public float targetX
	{
		get { return _targetX; }	
	}
	
	/// <summary>
	/// Init runs only on the first call, so _levelNumber, targetX and the name label keep the first
	/// call's level. The medal and kill counts below use the level passed in each time.
	/// </summary>
	public void Initialise(int levelNumber)
	{
		if(!hasInited){
			Init(levelNumber);
			hasInited = true;
		}
		
		 
		// The reset is needed because Translate below is relative; without it, each call would
		// push the card another step to the right.
		guiObject.gameObject.transform.localScale = Vector3.one;
		guiObject.gameObject.transform.position = Vector3.zero;
		playButtonActive = false;
		
		LevelDataFacade.Medal medal = Facades<PlayerDataFacade>.Instance.GetMedal(levelNumber);
		
		// A level that is unlocked but reported as Locked is shown as None, so all four medal
		// icons are hidden.
		if (medal == LevelDataFacade.Medal.Locked && Facades<PlayerDataFacade>.Instance.IsLevelUnlocked(levelNumber)) {
			medal = LevelDataFacade.Medal.None;
		}	
		
		_locked.active = medal == LevelDataFacade.Medal.Locked;
		_bronze.active = medal == LevelDataFacade.Medal.Bronze;
		_silver.active = medal == LevelDataFacade.Medal.Silver;
		_gold.active = medal == LevelDataFacade.Medal.Gold;
		// Everything is switched on first, then the two lines after the text updates keep only one
		// group: the gold group for a gold medal, otherwise the group with kills needed.
		_enemiesTextGold.active = _enemiesNeededLbl.active = _enemiesNeededLbl.visible =
								  _enemiesKilledLbl.active = _enemiesKilledLbl.visible =  _enemiesText.visible =
								  _enemiesText.active = _enemiesKilledLbl_Gold.active = _enemiesKilledLbl_Gold.visible =
								  _enemiesTextGold.visible =true;
		_enemiesKilledLbl.guiText = Facades<PlayerDataFacade>.Instance.GetCumulativeKillsForWorld(levelNumber).ToString(); // This is the total
		_enemiesKilledLbl_Gold.guiText = Facades<PlayerDataFacade>.Instance.GetCumulativeKillsForWorld(levelNumber).ToString(); // This is the total
		_enemiesNeededLbl.guiText = Facades<PlayerDataFacade>.Instance.GetKillsRequiredByNextMedal(levelNumber).ToString();
		_enemiesTextGold.active = _enemiesKilledLbl_Gold.active = _enemiesKilledLbl_Gold.visible = _enemiesTextGold.visible =  medal == LevelDataFacade.Medal.Gold;
		_enemiesText.active = _enemiesNeededLbl.active = _enemiesNeededLbl.visible =  _enemiesKilledLbl.active = _enemiesKilledLbl.visible =  _enemiesText.visible = medal != LevelDataFacade.Medal.Gold;
		
	
		// Level 1 sits at x 0 and level 2 one spacing to the right, mirroring targetX. Moving the
		// container to targetX therefore brings this card to x 0.
		guiObject.gameObject.transform.Translate((levelNumber-1)*spacing,0f,0f);
		
	}
	
	void Init(int levelNumber)
	{
		_levelNumber = levelNumber;
		spacing = Screen.width * 0.35f;
		_targetX = ((1-levelNumber)*spacing);
		getChild("lvlNameLabel").guiText = Facades<LevelDataFacade>.Instance.GetLevelStringIDRel(levelNumber);
		// guiObject is filled after the label lookup above; getChild does not need it because it
		// resolves through the GUIEd_Object path.
		guiObject = transform.GetComponent<GUIEd_Object>()._object;
		_locked = getChild("medals/locked");
		_bronze = getChild("medals/bronze");
		_silver = getChild("medals/silver");
		_gold = getChild("medals/gold");
		_enemiesTextGold = getChild("enemiesTextGold");
		_enemiesText = getChild("enemiesText");
		_enemiesKilledLbl = getChild("enemiesText/enemiesKilledLbl");
		_enemiesKilledLbl_Gold = getChild("enemiesTextGold/enemiesKilledLbl");
		_enemiesNeededLbl = getChild("enemiesText/enemiesNeededLbl");
	}
	
	/// <summary>
	/// Paths are relative to this card's GUIEd_Object path, so "medals/gold" resolves to "&lt;card
	/// path&gt;/medals/gold".
	/// </summary>
	public GUIObject getChild(string path)
	{
		return GUIObject.Find(transform.GetComponent<GUIEd_Object>().path+"/" +path);
	}
	
	public void PlayPressed(){
		playPressPos = Input.mousePosition;
	}
	
	/// <summary>
	/// Any failed guard ignores the release silently. The level number is set on LevelLoader before
	/// the Play link is followed.
	/// </summary>
	public void PlayReleased()
	{
		if(!playButtonActive)
			return;
		if(Facades<FlowFacade>.Instance == null || Facades<FlowFacade>.Instance.CurrentLocation != "MainMenu")
			return;
		if(!Facades<PlayerDataFacade>.Instance.IsLevelUnlocked(_levelNumber) && !Keys.cheat)
			return;
		
		LevelLoader.Instance.levelToLoad = _levelNumber;
		
		ResultsScreen results = Facades<GUILayoutFacade>.Instance.GetDock("Results").gameObject.GetComponent<ResultsScreen>();
		
		Facades<FlowFacade>.Instance.FollowLink("Play"); // GONNA LOAD A LEVEL
		Facades<AudioFacade>.Instance.PlaySound("gui_select", 1f);
		Facades<AudioFacade>.Instance.StopMusic(0.1f);

	}
	
	private bool _playButtonActive;
	public bool playButtonActive{
		get{
			return _playButtonActive;
		}
		
		// The stored flag keeps the requested value, but the play button appears only when that
		// value is true and the level is unlocked.
		set{
			_playButtonActive = value;
			
			getChild("playLvlBtn").active = value && Facades<PlayerDataFacade>.Instance.IsLevelUnlocked(_levelNumber);
			
		}
	}
}
