/*
 * Holds one player's persistent state in SaveData and the operations that change it. The named
 * constructor seeds a new save with its LevelItems table and challenge game mode. The
 * parameterless one writes nothing. NextLevel advances SaveData.Level and then runs the quest
 * sweep, which marks as fully found each named quest whose threshold level has been passed.
 * Power-up entries are created on first request, quests are looked up by name, and LevelItemFound
 * credits item pickups to quests one unit at a time.
 */
using UnityEngine;

[System.Serializable]
public class Player{
	/// <summary>
	/// Initialized at declaration so both constructors start from a fresh PlayerSaveData, which the
	/// named constructor then fills in.
	/// </summary>
	public PlayerSaveData SaveData=new PlayerSaveData();
	
	/// <summary>
	/// Adds nothing to SaveData, so it keeps only what PlayerSaveData itself sets.
	/// </summary>
	public Player(){
		
	}
	
	/// <summary>
	/// Builds the starting save for a new player named _name. Entries are appended in ascending
	/// order of their first argument, which runs from 1 to 100 with no entry for 11, 23, 39, 57 or
	/// 77. Values that carry two item names, such as 7 with item_03 and item_04, get two entries.
	/// </summary>
	public Player(string _name){
		SaveData.Name=_name;
		SaveData.LevelItems.Add(new LevelItem(1,"item_01",1));
		SaveData.LevelItems.Add(new LevelItem(2,"item_01",2));
		SaveData.LevelItems.Add(new LevelItem(3,"item_02",2));
		SaveData.LevelItems.Add(new LevelItem(4,"item_02",2));
		SaveData.LevelItems.Add(new LevelItem(5,"item_02",3));
		SaveData.LevelItems.Add(new LevelItem(6,"item_03",3));
		SaveData.LevelItems.Add(new LevelItem(7,"item_03",2));
		SaveData.LevelItems.Add(new LevelItem(7,"item_04",1));
		SaveData.LevelItems.Add(new LevelItem(8,"item_03",2));
		SaveData.LevelItems.Add(new LevelItem(8,"item_04",2));
		SaveData.LevelItems.Add(new LevelItem(9,"item_03",3));
		SaveData.LevelItems.Add(new LevelItem(9,"item_04",1));
		SaveData.LevelItems.Add(new LevelItem(10,"item_03",2));
		SaveData.LevelItems.Add(new LevelItem(10,"item_04",2));
		SaveData.LevelItems.Add(new LevelItem(12,"item_05",2));		
		SaveData.LevelItems.Add(new LevelItem(13,"item_05",2));
		SaveData.LevelItems.Add(new LevelItem(14,"item_06",3));
		SaveData.LevelItems.Add(new LevelItem(15,"item_06",3));
		SaveData.LevelItems.Add(new LevelItem(16,"item_07",3));
		SaveData.LevelItems.Add(new LevelItem(17,"item_07",4));
		SaveData.LevelItems.Add(new LevelItem(18,"item_07",4));
		SaveData.LevelItems.Add(new LevelItem(19,"item_08",3));
		SaveData.LevelItems.Add(new LevelItem(19,"item_09",1));
		SaveData.LevelItems.Add(new LevelItem(20,"item_08",4));
		SaveData.LevelItems.Add(new LevelItem(20,"item_09",1));
		SaveData.LevelItems.Add(new LevelItem(21,"item_08",3));
		SaveData.LevelItems.Add(new LevelItem(21,"item_09",2));
		SaveData.LevelItems.Add(new LevelItem(22,"item_08",3));
		SaveData.LevelItems.Add(new LevelItem(22,"item_09",2));
		SaveData.LevelItems.Add(new LevelItem(24,"item_10",3));
		SaveData.LevelItems.Add(new LevelItem(25,"item_10",3));
		SaveData.LevelItems.Add(new LevelItem(26,"item_10",3));
		SaveData.LevelItems.Add(new LevelItem(27,"item_11",4));
		SaveData.LevelItems.Add(new LevelItem(28,"item_11",4));
		SaveData.LevelItems.Add(new LevelItem(29,"item_11",4));
		SaveData.LevelItems.Add(new LevelItem(30,"item_12",4));
		SaveData.LevelItems.Add(new LevelItem(31,"item_12",5));
		SaveData.LevelItems.Add(new LevelItem(32,"item_12",5));
		SaveData.LevelItems.Add(new LevelItem(33,"item_12",5));
		SaveData.LevelItems.Add(new LevelItem(34,"item_13",5));
		SaveData.LevelItems.Add(new LevelItem(35,"item_13",6));
		SaveData.LevelItems.Add(new LevelItem(36,"item_13",6));
		SaveData.LevelItems.Add(new LevelItem(37,"item_14",6));
		SaveData.LevelItems.Add(new LevelItem(38,"item_14",6));
		SaveData.LevelItems.Add(new LevelItem(40,"item_15",3));
		SaveData.LevelItems.Add(new LevelItem(41,"item_15",3));
		SaveData.LevelItems.Add(new LevelItem(42,"item_15",4));
		SaveData.LevelItems.Add(new LevelItem(43,"item_16",4));
		SaveData.LevelItems.Add(new LevelItem(44,"item_16",4));
		SaveData.LevelItems.Add(new LevelItem(45,"item_16",5));
		SaveData.LevelItems.Add(new LevelItem(46,"item_17",5));
		SaveData.LevelItems.Add(new LevelItem(47,"item_18",5));
		SaveData.LevelItems.Add(new LevelItem(48,"item_17",3));
		SaveData.LevelItems.Add(new LevelItem(48,"item_18",3));
		SaveData.LevelItems.Add(new LevelItem(49,"item_17",4));
		SaveData.LevelItems.Add(new LevelItem(49,"item_18",2));
		SaveData.LevelItems.Add(new LevelItem(50,"item_17",2));
		SaveData.LevelItems.Add(new LevelItem(50,"item_18",4));
		SaveData.LevelItems.Add(new LevelItem(51,"item_19",7));
		SaveData.LevelItems.Add(new LevelItem(52,"item_20",7));
		SaveData.LevelItems.Add(new LevelItem(53,"item_19",5));
		SaveData.LevelItems.Add(new LevelItem(53,"item_20",2));
		SaveData.LevelItems.Add(new LevelItem(54,"item_19",4));
		SaveData.LevelItems.Add(new LevelItem(54,"item_20",3));
		SaveData.LevelItems.Add(new LevelItem(55,"item_19",4));
		SaveData.LevelItems.Add(new LevelItem(55,"item_20",3));
		SaveData.LevelItems.Add(new LevelItem(56,"item_19",3));
		SaveData.LevelItems.Add(new LevelItem(56,"item_20",4));
		SaveData.LevelItems.Add(new LevelItem(58,"item_21",3));
		SaveData.LevelItems.Add(new LevelItem(59,"item_21",3));
		SaveData.LevelItems.Add(new LevelItem(60,"item_21",4));
		SaveData.LevelItems.Add(new LevelItem(61,"item_21",4));
		SaveData.LevelItems.Add(new LevelItem(62,"item_22",4));
		SaveData.LevelItems.Add(new LevelItem(63,"item_22",5));
		SaveData.LevelItems.Add(new LevelItem(64,"item_22",5));
		SaveData.LevelItems.Add(new LevelItem(65,"item_22",5));
		SaveData.LevelItems.Add(new LevelItem(66,"item_23",6));
		SaveData.LevelItems.Add(new LevelItem(67,"item_24",6));
		SaveData.LevelItems.Add(new LevelItem(68,"item_23",2));
		SaveData.LevelItems.Add(new LevelItem(68,"item_24",4));
		SaveData.LevelItems.Add(new LevelItem(69,"item_23",3));
		SaveData.LevelItems.Add(new LevelItem(69,"item_24",3));
		SaveData.LevelItems.Add(new LevelItem(70,"item_23",4));
		SaveData.LevelItems.Add(new LevelItem(70,"item_24",3));
		SaveData.LevelItems.Add(new LevelItem(71,"item_25",7));
		SaveData.LevelItems.Add(new LevelItem(72,"item_26",7));
		SaveData.LevelItems.Add(new LevelItem(73,"item_25",3));
		SaveData.LevelItems.Add(new LevelItem(73,"item_26",4));
		SaveData.LevelItems.Add(new LevelItem(74,"item_25",4));
		SaveData.LevelItems.Add(new LevelItem(74,"item_26",4));
		SaveData.LevelItems.Add(new LevelItem(75,"item_25",3));
		SaveData.LevelItems.Add(new LevelItem(75,"item_26",5));
		SaveData.LevelItems.Add(new LevelItem(76,"item_25",4));
		SaveData.LevelItems.Add(new LevelItem(76,"item_26",4));
		SaveData.LevelItems.Add(new LevelItem(78,"item_27",3));
		SaveData.LevelItems.Add(new LevelItem(79,"item_27",3));
		SaveData.LevelItems.Add(new LevelItem(80,"item_27",4));
		SaveData.LevelItems.Add(new LevelItem(81,"item_27",4));
		SaveData.LevelItems.Add(new LevelItem(82,"item_28",5));
		SaveData.LevelItems.Add(new LevelItem(83,"item_28",5));
		SaveData.LevelItems.Add(new LevelItem(84,"item_28",5));
		SaveData.LevelItems.Add(new LevelItem(85,"item_28",6));
		SaveData.LevelItems.Add(new LevelItem(86,"item_29",6));
		SaveData.LevelItems.Add(new LevelItem(87,"item_30",6));
		SaveData.LevelItems.Add(new LevelItem(88,"item_29",4));
		SaveData.LevelItems.Add(new LevelItem(88,"item_30",3));
		SaveData.LevelItems.Add(new LevelItem(89,"item_29",3));
		SaveData.LevelItems.Add(new LevelItem(89,"item_30",4));
		SaveData.LevelItems.Add(new LevelItem(90,"item_29",5));
		SaveData.LevelItems.Add(new LevelItem(90,"item_30",2));
		SaveData.LevelItems.Add(new LevelItem(91,"item_29",4));
		SaveData.LevelItems.Add(new LevelItem(91,"item_30",4));
		SaveData.LevelItems.Add(new LevelItem(92,"item_29",4));
		SaveData.LevelItems.Add(new LevelItem(92,"item_30",4));
		SaveData.LevelItems.Add(new LevelItem(93,"item_31",8));
		SaveData.LevelItems.Add(new LevelItem(94,"item_32",8));
		SaveData.LevelItems.Add(new LevelItem(95,"item_31",5));
		SaveData.LevelItems.Add(new LevelItem(95,"item_32",4));
		SaveData.LevelItems.Add(new LevelItem(96,"item_31",3));
		SaveData.LevelItems.Add(new LevelItem(96,"item_32",6));
		SaveData.LevelItems.Add(new LevelItem(97,"item_31",4));
		SaveData.LevelItems.Add(new LevelItem(97,"item_32",5));
		SaveData.LevelItems.Add(new LevelItem(98,"item_31",4));
		SaveData.LevelItems.Add(new LevelItem(98,"item_32",5));
		SaveData.LevelItems.Add(new LevelItem(99,"item_31",2));
		SaveData.LevelItems.Add(new LevelItem(99,"item_32",8));
		SaveData.LevelItems.Add(new LevelItem(100,"item_31",2));
		SaveData.LevelItems.Add(new LevelItem(100,"item_32",8));
		
		// A new player starts in challenge mode whatever PlayerSaveData's default is.
		SaveData.GameMode=GameMode.gmChallenge;
		
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void NextLevel(){
		
		// Incremented before the sweep so CheckQuest compares against the new level; going from 2
		// to 3 is what completes quest1, whose threshold is 2.
		SaveData.Level++;
		
		// The sweep reads the level from Main.main.player, so it sees this increment only when
		// this object is that player.
		CheckIfQuestsAreCorrect();
	}
	
	/// <summary>
	/// Get-or-create: a linear search returns the first PowerUpSave whose PowerUp matches. On a
	/// miss, a new entry is appended to SaveData.PowerUp and returned, so later calls for the same
	/// power-up get that same object and changes to it stay in the save.
	/// </summary>
	public PowerUpSave GetPowerUpSave(LevelPowerUps powerUp){
		foreach(PowerUpSave p in SaveData.PowerUp){
			if(p.PowerUp==powerUp){
				return p;
			}
		}
		var PowerUpNow=new PowerUpSave();
		PowerUpNow.PowerUp=powerUp;
		SaveData.PowerUp.Add(PowerUpNow);
		return PowerUpNow;
	}
	
	
	/// <summary>
	/// Linear search returning the first quest whose Name equals quest exactly (ordinal,
	/// case-sensitive string ==), or null when none matches, including when the list is empty.
	/// </summary>
	public Quest getQuest(string quest){
		foreach(Quest q in SaveData.PlayerQuests.Quests){
			if(q.Name==quest){
				return q;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Credits one found unit to the first quest, in list order, that wants itemName and is not yet
	/// full. When two quests share an ingredient, the earlier one fills completely before the later
	/// one receives anything. Once every matching quest has QtdeFound equal to Qtde, or none
	/// matches, the call only logs.
	/// </summary>
	public void LevelItemFound(string itemName){
		foreach(Quest q in SaveData.PlayerQuests.Quests){
			// Testing QtdeFound < Qtde keeps a quest from being counted past its target.
			if(q.QtdeFound<q.Qtde && q.Ingred==itemName){
				q.QtdeFound++;
				// Returning here limits each call to one quest, so one pickup never counts twice.
				return;
			}
		}		
		Debug.Log("" + itemName + "not found in Quests");
	}
	//Quest1=> == 2
	//Quest2=> ==5
	//Quest3=> ==10
	//Quest4=> ==10
	//Quest5=> ==13
	//Quest6=> ==15
	//quest7=> ==18
	//Quest8=> ==22
	//Quest9=> ==22
	//Quest10=> ==26
	//Quest11=> ==29
	//Quest12=> ==33
	//Quest13=> ==36
	//Quest14=> ==38
	//Quest15=> ==42
	//Quest16=> ==45
	//Quest17=> ==50
	//Quest18=> ==50
	//Quest19=> ==56
	//Quest20=> ==56
	//Quest21=> ==61
	//Quest22=> ==65
	//Quest23=> ==70
	//Quest24=> ==70
	//Quest25=> ==76
	//Quest26=> ==76
	//Quest27=> ==81
	//Quest28=> ==85
	//Quest29=> ==92
	//Quest30=> ==92
	//Quest31=> ==100 e fim
	//Quest32=> ==100 e fim
	
	public void CheckIfQuestsAreCorrect(){
		
		// Thresholds run in ascending order and several quests share one, such as quest3 and
		// quest4 at 10. Each call touches only its own named quest, so the order of calls does not
		// change the result. Names absent from the player's quest list are skipped by CheckQuest.
		CheckQuest("quest1",2);
		CheckQuest("quest2",5);
		CheckQuest("quest3",10);
		CheckQuest("quest4",10);
		CheckQuest("quest5",13);
		CheckQuest("quest6",15);
		CheckQuest("quest7",18);
		CheckQuest("quest8",22);
		CheckQuest("quest9",22);
		CheckQuest("quest10",26);
		CheckQuest("quest11",29);
		CheckQuest("quest12",33);
		CheckQuest("quest13",36);
		CheckQuest("quest14",38);
		CheckQuest("quest15",42);
		CheckQuest("quest16",45);
		CheckQuest("quest17",50);
		CheckQuest("quest18",50);
		CheckQuest("quest19",56);
		CheckQuest("quest20",56);
		CheckQuest("quest21",61);
		CheckQuest("quest22",65);
		CheckQuest("quest23",70);
		CheckQuest("quest24",70);
		CheckQuest("quest25",76);
		CheckQuest("quest26",76);
		CheckQuest("quest27",81);
		CheckQuest("quest28",85);
		CheckQuest("quest29",92);
		CheckQuest("quest30",92);
		CheckQuest("quest31",100);
		CheckQuest("quest32",100);
		
	}
	
	/// <summary>
	/// Forces quest _Quest to complete by copying Qtde into QtdeFound once the level is strictly
	/// greater than Level. Example: with threshold 2, level 2 leaves the quest alone and level 3
	/// completes it. Repeat calls only re-set the same value. The level comes from Main.main.player
	/// while the quest is looked up on this instance.
	/// </summary>
	public void CheckQuest(string _Quest,int Level){
		if(Main.main.player.SaveData.Level>Level && getQuest(_Quest)!=null){
			// Overwrites any partial count, so progress made through LevelItemFound is replaced by
			// the full target.
			getQuest(_Quest).QtdeFound=getQuest(_Quest).Qtde;
		}
	}
	

}
