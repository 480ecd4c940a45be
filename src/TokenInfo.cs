/*
 * Sets a token's type together with whether it can fall and which sprite name it uses. The onboard
 * power-up types also flag LevelInterface.instance through TemBonusPowerUp when an instance
 * exists.
 */
using UnityEngine;

[System.Serializable]
public class TokenInfo {
	public TipoToken TipoToken;
	public string TokenSprite;
	public bool PodeCair=true;
	
	public TokenInfo() { }
	
	public void Configure(TipoToken _tipo){
		TipoToken=_tipo;
		switch(_tipo){
		case TipoToken.Token:
			PodeCair=true;
			TokenSprite=string.Empty;
			break;
		case TipoToken.Box:
			PodeCair=false;
			TokenSprite="crystal";
			break;
		case TipoToken.Stone:
			PodeCair=false;
			TokenSprite="stone_01";
			break;
		case TipoToken.Lava:
			PodeCair=false;
			TokenSprite="lava_01";
			break;
		case TipoToken.Thing:
			PodeCair=false;
			TokenSprite="thing_01";
			break;
		// Chest sets no sprite, so TokenSprite keeps its previous value.
		case TipoToken.Chest:
			PodeCair=true;
			break;
		case TipoToken.Ice:
			PodeCair=false;
			TokenSprite="ice_01";
			break;
		// The onboard power-up cases leave PodeCair unchanged: true on a fresh instance, or
		// whatever an earlier Configure set.
		case TipoToken.OnboardPowerUp01:
			TokenSprite="onboard_powerup_01";
			if(LevelInterface.instance){
		    	LevelInterface.instance.TemBonusPowerUp = 1;
		    }
			break;
		case TipoToken.OnboardPowerUp02a:
			TokenSprite="onboard_powerup_02a";
			if(LevelInterface.instance){
		    	LevelInterface.instance.TemBonusPowerUp = 1;
		    }
			break;
		case TipoToken.OnboardPowerUp02b:
			TokenSprite="onboard_powerup_02b";
			if(LevelInterface.instance){
		    	LevelInterface.instance.TemBonusPowerUp = 1;
		    }
			break;
		case TipoToken.OnboardPowerUp03:
			TokenSprite="onboard_powerup_03";
			if(LevelInterface.instance){
		    	LevelInterface.instance.TemBonusPowerUp = 1;
		    }
			break;
		default:
			// Any type not listed throws, after TipoToken has already been assigned.
			throw new System.ArgumentOutOfRangeException("_tipo");
		}
	}
}
