/*
 * Runs a Unity hero-picker carousel for the level about to be played. OnEnable can grant a hero
 * tied to the current level, then finds the Image whose name matches the saved active hero. It
 * places that Image and its two ring neighbours at once, rebuilds the objective bar from the
 * level's goals, and shows the earned stars. Arrow keys or Prior/Next move a 1-based wrapping
 * index, and AnimateHeroesPositions tweens the images with DOTween and refreshes the texts through
 * UpdateLabelButtons. Hero ids come from Image names of the form "Hero0N", so every carousel Image
 * must follow that pattern or int.Parse throws. Play saves the chosen id, and PlayGame closes the
 * screen and fades into loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HeroSelection : MonoBehaviour
{
	public Image Check;
	public Button btPlay;
	[Header("Editor")]
	public List<Image> HeroesList = new List<Image>();
	/// <summary>
	/// Looked up by exact sprite name in GetSprite; a goal whose name has no match here gets a null
	/// sprite.
	/// </summary>
	public List<Sprite>	SpriteList = new List<Sprite>();
	/// <summary>
	/// 1-based position in HeroesList: 1 means element 0, and Prior/Next keep it within 1..Count.
	/// </summary>
	public int ActiveHeroIndex = 1;
	public TextMeshProUGUI labelTitle;
	public TextMeshProUGUI labelHeroName;
	public TextMeshProUGUI labelHeroDescription;
	public TextMeshProUGUI labelChoose;
	public TextMeshProUGUI labelPlay;
	public RectTransform ObjectiveBar;
	public RectTransform Star1;
	public RectTransform Star2;
	public RectTransform Star3;

	public Dialog		formHeroUnlocked;
	public TextMeshProUGUI	labelHeroUnlocked;

	[Header("Runtime")]
	public Image Atual;
	public Image Anterior;
	public Image Proximo;
	public HeroesSave AtualSave;
	public HeroesSave AnteriorSave;
	public HeroesSave ProximoSave;
	public BoardObjectives CurrentLevelInfo;
	public LevelInfo LevelInfo;

	void Start()
	{
		// Unity calls OnEnable before Start, so the first showing places the images instantly and
		// then tweens them to the carousel layout.
		this.AnimateHeroesPositions();
	}

	void OnEnable()
	{
		// The choose hint appears only once the player has unlocked a level beyond the first.
		labelChoose.gameObject.SetActive(Main.main.player.SaveData.UnlockedLevel > 1);

		// Each grant runs at most once, because its key is added to Dialogs and checked here. Only
		// one branch can match a given Level. Setting ActiveHero makes the carousel open on the
		// new hero.
		if ((Main.main.player.SaveData.Level == 2) && !Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("hero_1"))
		{
			Main.main.player.SaveData.PlayerDialog.Dialogs.Add("hero_1");
			this.labelHeroUnlocked.text = I2.Loc.LocalizationManager.GetTermTranslation("hero_available");
			Dialogs.ShowDialog(this.formHeroUnlocked, 0.0f, ShowDialogEffect.Move);
			Main.main.player.SaveData.ActiveHero = 1;
		}
		else if ((Main.main.player.SaveData.Level == 38) && !(Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("hero_2")))
		{
			Main.main.player.SaveData.PlayerDialog.Dialogs.Add("hero_2");
			this.labelHeroUnlocked.text = I2.Loc.LocalizationManager.GetTermTranslation("heroine_available");
			Dialogs.ShowDialog(this.formHeroUnlocked, 0.0f, ShowDialogEffect.Move);
			Main.main.player.SaveData.ActiveHero = 2;
		}
		else if ((Main.main.player.SaveData.Level == 20) && !(Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("hero_3")))
		{
			Main.main.player.SaveData.PlayerDialog.Dialogs.Add("hero_3");
			this.labelHeroUnlocked.text = I2.Loc.LocalizationManager.GetTermTranslation("hero_available");
			Dialogs.ShowDialog(this.formHeroUnlocked, 0.0f, ShowDialogEffect.Move);
			Main.main.player.SaveData.ActiveHero = 3;
		}
		else if ((Main.main.player.SaveData.Level == 10) && !(Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("hero_4")))
		{
			Main.main.player.SaveData.PlayerDialog.Dialogs.Add("hero_4");
			this.labelHeroUnlocked.text = I2.Loc.LocalizationManager.GetTermTranslation("heroine_available");
			Dialogs.ShowDialog(this.formHeroUnlocked, 0.0f, ShowDialogEffect.Move);
			Main.main.player.SaveData.ActiveHero = 4;
		}
		else if ((Main.main.player.SaveData.Level == 28) && !(Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("hero_5")))
		{
			Main.main.player.SaveData.PlayerDialog.Dialogs.Add("hero_5");
			this.labelHeroUnlocked.text = I2.Loc.LocalizationManager.GetTermTranslation("hero_available");
			Dialogs.ShowDialog(this.formHeroUnlocked, 0.0f, ShowDialogEffect.Move);
			Main.main.player.SaveData.ActiveHero = 5;
		}

		// Example: ActiveHero 3 matches the Image "Hero03"; if that is element 2, ActiveHeroIndex
		// becomes 3. If no name matches, the previous index is kept.
		for (int idx = 0; idx < this.HeroesList.Count; idx++)
		{
			if (this.HeroesList[idx].name == "Hero0"+Main.main.player.SaveData.ActiveHero)
			{
				this.ActiveHeroIndex = idx+1;	
			}
		}

		this.Atual = HeroesList[this.ActiveHeroIndex-1];
		// Wraps backwards: index 1 makes the left neighbour the last element. With 5 heroes and
		// index 5, Atual is [4], Anterior is [3] and Proximo wraps to [0].
		this.Anterior = HeroesList[this.ActiveHeroIndex-2 >= 0 ? this.ActiveHeroIndex-2 : this.HeroesList.Count-1];
		this.Proximo = HeroesList[this.ActiveHeroIndex <= this.HeroesList.Count-1 ? this.ActiveHeroIndex : 0];
		// "Hero03" becomes 3. Only single-digit ids fit this pattern; a name without "Hero0"
		// leaves letters behind and makes int.Parse throw.
		int IdAtual = int.Parse(this.Atual.name.Replace("Hero0",""));
		int IdAnterior = int.Parse(this.Anterior.name.Replace("Hero0",""));
		int IdProximo = int.Parse(this.Proximo.name.Replace("Hero0",""));
		this.AtualSave = Main.main.player.SaveData.getHero(IdAtual);
		this.AnteriorSave = Main.main.player.SaveData.getHero(IdAnterior);
		this.ProximoSave = Main.main.player.SaveData.getHero(IdProximo);
		// Positions, colours and scales are set directly here rather than tweened, so the screen
		// opens already arranged. A locked hero shows as a half-transparent black silhouette.
		this.Atual.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,340);
		this.Atual.color = this.AtualSave.Unlocked ? new Color(1,1,1,1) : new Color(0,0,0,0.50f);
		this.Atual.transform.localScale = Vector3.one;
		this.Anterior.GetComponent<RectTransform>().anchoredPosition = new Vector2(140,335); 
		this.Proximo.GetComponent<RectTransform>().anchoredPosition = new Vector2(-140,335); 	
		this.Anterior.color = this.AnteriorSave.Unlocked ? new Color(1,1,1,0.30f) : new Color(0,0,0,0.50f);
		this.Proximo.color = this.ProximoSave.Unlocked ? new Color(1,1,1,0.30f) : new Color(0,0,0,0.50f);
		this.Anterior.transform.localScale = Vector3.one*0.7f;
		this.Proximo.transform.localScale = Vector3.one*0.7f;
		// The translated "level" term serves as the format text, and TextMeshPro fills its
		// placeholder with the level number.
		this.labelTitle.SetText(I2.Loc.LocalizationManager.GetTermTranslation("level"),Main.main.player.SaveData.Level);

		this.CurrentLevelInfo = BoardSaveLoad.LoadObjectives(Main.main.player.SaveData.Level);
		
		this.UpdateLabelButtons();

		// Clears goal entries left from an earlier showing before new ones are added.
		foreach (Transform item in this.ObjectiveBar.transform)
		{
			Destroy(item.gameObject);
		}

		// AddObjective ignores zero counts, so only goals with a positive count appear. The call
		// order sets their order in the bar.
		this.AddObjective(this.CurrentLevelInfo.Token1.spriteID, this.CurrentLevelInfo.Token1.Qtde);
		this.AddObjective(this.CurrentLevelInfo.Token2.spriteID, this.CurrentLevelInfo.Token2.Qtde);
		this.AddObjective(this.CurrentLevelInfo.Token3.spriteID, this.CurrentLevelInfo.Token3.Qtde);
		this.AddObjective(this.CurrentLevelInfo.Token4.spriteID, this.CurrentLevelInfo.Token4.Qtde);
		this.AddObjective(this.CurrentLevelInfo.Token5.spriteID, this.CurrentLevelInfo.Token5.Qtde);

		this.AddObjective("chest_closed", this.CurrentLevelInfo.Chest.Qtde);
		this.AddObjective("chain", this.CurrentLevelInfo.Chain.Qtde);
		this.AddObjective("crystal", this.CurrentLevelInfo.Crystal.Qtde);
		this.AddObjective("ice_01", this.CurrentLevelInfo.Ice.Qtde);
		this.AddObjective("lava_01", this.CurrentLevelInfo.Lava.Qtde);
		this.AddObjective("metal1", this.CurrentLevelInfo.Metal.Qtde);
		this.AddObjective("stone_01", this.CurrentLevelInfo.Stone.Qtde);
		this.AddObjective("thing_01", this.CurrentLevelInfo.Thing.Qtde);

		this.LevelInfo = Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level);

		// The first star follows Completed, not the star count; the second and third need 2 and 3
		// stars.
		this.Star1.gameObject.SetActive(LevelInfo.Completed);
		this.Star2.gameObject.SetActive(LevelInfo.Stars >= 2);
		this.Star3.gameObject.SetActive(LevelInfo.Stars >= 3);
	}

	/// <summary>
	/// Maps "token1".."token7" to the padded sprite names "token01".."token07" and passes other
	/// names through unchanged. It loads the LevelGoal prefab from Resources and puts it in the
	/// bar. It sets the sprite of the child "Goal" and the text of the third child, where Qtde 7
	/// shows as "07" and 120 as "120".
	/// </summary>
	public void AddObjective(string Sprite, int Qtde)
	{
		string spriteName = Sprite;

		if (Qtde > 0)
		{
			switch (Sprite)
			{
				case "token1":		spriteName = "token01"; break;
				case "token2":		spriteName = "token02"; break;
				case "token3":		spriteName = "token03"; break;
				case "token4":		spriteName = "token04"; break;
				case "token5":		spriteName = "token05"; break;
				case "token6":		spriteName = "token06"; break;
				case "token7":		spriteName = "token07"; break;
			}

			RectTransform instance = ((GameObject)Instantiate(Resources.Load("Prefabs/Map/LevelGoal"))).GetComponent<RectTransform>();
			instance.transform.SetParent(this.ObjectiveBar.transform);
			instance.transform.Find("Goal").GetComponent<Image>().sprite = this.GetSprite(spriteName); 
			instance.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = Qtde.ToString("00");
			// SetParent keeps the world transform by default, which can change the local scale
			// under a scaled bar; this resets it to one.
			instance.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Linear search returning the first sprite with an exact name match, or null when none
	/// matches.
	/// </summary>
	private Sprite GetSprite(string spriteName)
	{
		foreach(Sprite s in this.SpriteList)
		{
			if (s.name == spriteName)
			{
				return s;
			}
		}
		
		return null;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			this.Next();
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			this.Prior();
		}
		// In cheat mode, H unlocks heroes 1 through 5 and re-runs the layout so the colours and
		// labels reflect the change.
		if (Main.main.MainConfig.CheatMode && Input.GetKeyDown(KeyCode.H))
		{
			Main.main.player.SaveData.getHero(1).Unlocked = true;
			Main.main.player.SaveData.getHero(2).Unlocked = true;
			Main.main.player.SaveData.getHero(3).Unlocked = true;
			Main.main.player.SaveData.getHero(4).Unlocked = true;
			Main.main.player.SaveData.getHero(5).Unlocked = true;
			this.AnimateHeroesPositions();
		}
	}

	/// <summary>
	/// Moving left from index 1 wraps to Count, the last hero.
	/// </summary>
	public void Prior()
	{
		this.ActiveHeroIndex--;		
		if (this.ActiveHeroIndex < 1)
		{
			this.ActiveHeroIndex = this.HeroesList.Count;
		}
		this.AnimateHeroesPositions();
	}

	/// <summary>
	/// Moving right from Count wraps back to 1.
	/// </summary>
	public void Next()
	{
		this.ActiveHeroIndex++;
		if (this.ActiveHeroIndex > this.HeroesList.Count)
		{
			this.ActiveHeroIndex = 1;
		}
		this.AnimateHeroesPositions();
	}

	/// <summary>
	/// Resolves the same trio as OnEnable, then tweens every change over 0.5 seconds. The current
	/// hero moves to the centre at full scale with an OutBack overshoot, and its neighbours sit
	/// left and right at 0.7 scale.
	/// </summary>
	public void AnimateHeroesPositions()
	{
		this.Atual = HeroesList[this.ActiveHeroIndex-1];
		this.Anterior = HeroesList[this.ActiveHeroIndex-2 >= 0 ? this.ActiveHeroIndex-2 : this.HeroesList.Count-1];
		this.Proximo = HeroesList[this.ActiveHeroIndex <= this.HeroesList.Count-1 ? this.ActiveHeroIndex : 0];

		int IdAtual = int.Parse(this.Atual.name.Replace("Hero0",""));
		int IdAnterior = int.Parse(this.Anterior.name.Replace("Hero0",""));
		int IdProximo = int.Parse(this.Proximo.name.Replace("Hero0",""));
		this.AtualSave = Main.main.player.SaveData.getHero(IdAtual);
		this.AnteriorSave = Main.main.player.SaveData.getHero(IdAnterior);
		this.ProximoSave = Main.main.player.SaveData.getHero(IdProximo);

		this.Atual.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0,340,0),0.5f).SetEase(Ease.InOutSine);
		this.Anterior.GetComponent<RectTransform>().DOAnchorPos(new Vector3(180, 390, 0),0.5f).SetEase(Ease.InOutSine);
		this.Proximo.GetComponent<RectTransform>().DOAnchorPos(new Vector3(-180, 390, 0),0.5f).SetEase(Ease.InOutSine);
		this.Atual.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
		this.Anterior.transform.DOScale(Vector3.one*0.7f, 0.5f);
		this.Proximo.transform.DOScale(Vector3.one*0.7f, 0.5f);

		if (this.AtualSave.Unlocked)
		{
			this.Atual.DOColor(Color.white, 0.5f);
		}

		this.Anterior.DOColor(this.AnteriorSave.Unlocked ? new Color(1,1,1,0.30f) : new Color(0,0,0,0.50f), 0.5f);
		this.Proximo.DOColor(this.ProximoSave.Unlocked ? new Color(1,1,1,0.30f) : new Color(0,0,0,0.50f), 0.5f);
		// Moving the current image to the last sibling draws it in front of its neighbours.
		this.Atual.GetComponent<RectTransform>().SetAsLastSibling();

		foreach (Image item in this.HeroesList)
		{
			// Heroes outside the trio shrink to 0.3 and fade to full transparency at the centre,
			// hidden behind the current hero.
			if (item != this.Atual && item != this.Anterior && item != this.Proximo)
			{
				item.transform.DOScale(Vector3.one*0.3f, 0.5f);
				item.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0,340,0),0.5f).SetEase(Ease.InOutSine);
				item.DOColor(new Color(0,0,0,0), 0.5f);
			}
		}
		
		this.UpdateLabelButtons();
	}

	/// <summary>
	/// Builds the translation keys from the hero id; id 4 uses "hero_04_name" and either
	/// "hero_04_skill" or "hero_04_available", depending on whether it is unlocked.
	/// </summary>
	void UpdateLabelButtons()
	{
		int Id = int.Parse(this.Atual.name.Replace("Hero0",""));
		this.labelHeroName.text = I2.Loc.LocalizationManager.GetTermTranslation($"hero_0{Id}_name");
		this.labelHeroDescription.text = Main.main.player.SaveData.getHero(Id).Unlocked ? I2.Loc.LocalizationManager.GetTermTranslation($"hero_0{Id}_skill") : I2.Loc.LocalizationManager.GetTermTranslation($"hero_0{Id}_available");
		this.Check.gameObject.SetActive(Main.main.player.SaveData.getHero(Id).Unlocked);

		// On level 1 Play is always enabled, even for a locked hero. On later levels a locked hero
		// disables the button and shows "locked".
		if (Main.main.player.SaveData.Level == 1)
		{
			this.btPlay.interactable = true;
			this.labelPlay.text = I2.Loc.LocalizationManager.GetTermTranslation("play");
		}
		else
		{
			this.btPlay.interactable = Main.main.player.SaveData.getHero(Id).Unlocked;
			this.labelPlay.text = I2.Loc.LocalizationManager.GetTermTranslation(Main.main.player.SaveData.getHero(Id).Unlocked ? "play" : "locked");
		}
	}

	public void Play()
	{
		// Saves the id of the hero currently in the centre as the active hero before the game
		// starts.
		Main.main.player.SaveData.ActiveHero = int.Parse(this.Atual.name.Replace("Hero0",""));
		StartCoroutine(this.PlayGame());
	}

	public IEnumerator PlayGame()
	{
		// Closes this screen and blocks UI input for 0.5 seconds. It waits that long before the
		// 1-second fade to black, whose callback starts loading the "level" scene.
		Dialogs.CloseDialog(this.gameObject);
		Main.main.SetBlockedUITickCount(0.5f);
		yield return new WaitForSeconds(0.5f);
		Main.main.FadeInBlack(() => Loading.instance.PreFadeIn("level"), 1f);	
	}
}
