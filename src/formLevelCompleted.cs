/*
 * Runs the level-completed results screen as a timed sequence. Each time the screen is enabled it
 * resets the labels, hides objective slots beyond the board's objective count and starts a
 * coroutine. The coroutine works out the star rating and keeps the best rating in the player's
 * saved level info. It then counts up score, play time, moves and, in some cases, remaining moves,
 * and pops stars as the rising score passes each threshold. It ends by filling objective slots in
 * a fixed order. Turbo divides most waits and speeds the time and move counters.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using System;
using TMPro;


public class formLevelCompleted : MonoBehaviour {

    /// <summary>
    /// Set on each enable to the most recently enabled instance.
    /// </summary>
    public static formLevelCompleted instance;
    [Header("Config")]
	public GameObject btContinue;
	public RectTransform Star1;
	public RectTransform Star2;
	public RectTransform Star3;
	public TextMeshProUGUI labelScore;
	public TextMeshProUGUI lbMoves;
	public TextMeshProUGUI lbRemainingMoves;
	public TextMeshProUGUI lbTime;
    [Header("Runtime")]
    public ObjectiveCompleted[] Objectives;
	public float ScoreAnim;
	/// <summary>
	/// Start sets this to 1.4, and Update raises it to 5 once any key is held; nothing here lowers
	/// it again.
	/// </summary>
	public float Turbo = 1.4f;

	void Start() {
		Turbo = 1.4f;
	}

    void OnEnable()
    {        
        StartCoroutine("DoTheMagic");
        instance = this;
        lbRemainingMoves.text = "0";
        lbMoves.text = "0";
        lbTime.text = "0:00";
        labelScore.text = "0";
        for (int i = 0; i < Objectives.Length; i++)
        {
            ObjectiveCompleted Objective = Objectives[i];

            // Qtde() - 1 is the last slot in use. With 3 objectives, slots 0 to 2 are shown and
            // the rest are hidden. Icons start at zero scale.
            Objective.gameObject.SetActive(i <= Board.board.Objectives.Qtde()-1);
            Objective.spriteObjective.gameObject.transform.localScale = Vector3.zero;
        }
    }

    public IEnumerator DoTheMagic() {
        MasterAudio.PlaySound("sfx_menu_in");

        // Stars start at 1 and each threshold reached overrides the count. With Star2Score 1000
        // and Star3Score 2000, a score of 1500 gives 2 stars and a score of 2000 gives 3.
        Board.board.Statistics.Stars = 1;
        if (Board.board.Statistics.Score >= Board.board.Info.Star2Score)
            Board.board.Statistics.Stars = 2;
        if (Board.board.Statistics.Score >= Board.board.Info.Star3Score)
            Board.board.Statistics.Stars = 3;

        LevelInfo levelInfo = Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level);
        // Max keeps a better earlier rating: replaying a 3-star level for 1 star still stores 3.
        levelInfo.Stars = Mathf.Max(levelInfo.Stars, Board.board.Statistics.Stars);

        Board.board.SaveLogIfNecessary();

        Star1.gameObject.SetActive(false);
        Star2.gameObject.SetActive(false);
        Star3.gameObject.SetActive(false);
        lbRemainingMoves.transform.parent.gameObject.SetActive(Main.main.player.SaveData.GameMode == GameMode.gmChallenge);

        // With the default Turbo of 1.4 this waits about 1.43 seconds.
        yield return new WaitForSeconds(2.0f / Turbo);

        float ScoreAnim = 0;
        // The score counts up over about one second whatever Turbo is, since unscaled deltaTime is
        // added. Star1 pops on the first frame. Star2 and Star3 pop on the first frame the
        // displayed value reaches their thresholds.
        while (ScoreAnim < 1) {
            ScoreAnim = Mathf.Clamp(ScoreAnim + Time.deltaTime, 0, 1f);
            labelScore.text = Mathf.RoundToInt(Board.board.Statistics.Score * ScoreAnim).ToString();
            MasterAudio.PlaySound("sfx-results-number-increase");
            if (!Star1.gameObject.activeSelf) {
                ShowStar(Star1);
                MasterAudio.PlaySound("1Star");
            }
            if (!Star2.gameObject.activeSelf && Mathf.RoundToInt(Board.board.Statistics.Score * ScoreAnim) >= Board.board.Info.Star2Score) {
                ShowStar(Star2);
                MasterAudio.PlaySound("2Star");
            }
            if (!Star3.gameObject.activeSelf && Mathf.RoundToInt(Board.board.Statistics.Score * ScoreAnim) >= Board.board.Info.Star3Score) {
                ShowStar(Star3);
                MasterAudio.PlaySound("3Star");
            }
            yield return null;
        }

		yield return new WaitForSeconds(0.3f / Turbo);

		float LevelTime = 0;
		while (LevelTime < 1) {
			LevelTime = Mathf.Clamp(LevelTime + Time.deltaTime * Turbo, 0, 1f);
			// LevelTime runs from 0 to 1, so the shown time grows to TimePlaying; at Turbo 1.4
			// this takes about 0.71 seconds. Seconds are zero-padded, so 125 seconds shows 2:05,
			// and TimeSpan.Minutes leaves out whole hours.
			TimeSpan t = TimeSpan.FromSeconds(Board.board.Statistics.TimePlaying*LevelTime);       
			lbTime.text =  string.Format("{0}:{1:D2}", t.Minutes, t.Seconds);
            MasterAudio.PlaySound("sfx-results-number-increase");            
            yield return null;
		}

		yield return new WaitForSeconds(0.3f / Turbo);

		float Movements = 0;
		while (Movements < 1) {
			Movements = Mathf.Clamp(Movements + Time.deltaTime * Turbo, 0, 1f);
			// The last frame writes the exact total rather than a rounded product, so the final
			// value is exactly MovementsOnLevelCompleted.
			if (Movements < 1)
				lbMoves.text = Mathf.RoundToInt(Board.board.Statistics.MovementsOnLevelCompleted * Movements).ToString();
			else
				lbMoves.text = Board.board.Statistics.MovementsOnLevelCompleted.ToString();
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return null;
		}

		// Remaining moves count up only in challenge mode when no extra moves were bought.
		// Otherwise the label keeps the 0 set in OnEnable, and outside challenge mode its parent
		// is hidden.
		if (Main.main.player.SaveData.GameMode == GameMode.gmChallenge && ! Board.board.Statistics.BoughtExtraMoves ) {
			Movements = 0;
			while (Movements < 1) {
				Movements = Mathf.Clamp(Movements + Time.deltaTime * Turbo, 0, 1f);
				if (Movements < 1)
					lbRemainingMoves.text = Mathf.RoundToInt(Board.board.Statistics.MovementsLeftOnLevelCompleted * Movements).ToString();
				else 
					lbRemainingMoves.text = Board.board.Statistics.MovementsLeftOnLevelCompleted.ToString();
                MasterAudio.PlaySound("sfx-results-number-increase");
                yield return null;
			}
		}

		float Delay = 0.5f / Turbo;
		int ObjectiveIndex = 0;

		// Each objective with a positive count takes the next slot, with a delay 0.3/Turbo longer
		// than the one before. Slots therefore fill in this fixed order and appear staggered.
		CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Chest);
		CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token1);
		CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token2);
		CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token3);
		CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token4);
		CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token5);
		CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Chain);
		CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Crystal);
		CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Ice);
		CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Lava);
		CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Metal);
		CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Stone);
		CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Thing);

		// Slots still unused up to index 4 are hidden.
		while (ObjectiveIndex < 5) {
			Objectives[ObjectiveIndex].Hide();
			ObjectiveIndex++;
		}
        MasterAudio.PlaySound("sfx-levelcompleted-goals");
        // Waits out the staggered objective reveals plus another 1.5/Turbo before the coroutine
        // ends.
        yield return new WaitForSeconds(Delay + 1.5f / Turbo);
	}

	void ShowStar(RectTransform star) {
		star.gameObject.SetActive(true);
		star.transform.localScale = new Vector3(0,0,1); 
		// After the star bounces in, its parent loops forever, squashing to 0.9 height and bobbing
		// 3 units up from its current position.
		star.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>{
			star.transform.parent.DOScale(new Vector3(1, 0.9f, 1), 0.5f).SetEase(Ease.InBack).SetLoops(-1, LoopType.Yoyo)
				;
			star.transform.parent.DOLocalMoveY(3, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetRelative();
		});	
	}

	void CheckObjective(ref int ObjectiveIndex, ref float Delay, BoardObjective _objective) {
		if (_objective.Qtde > 0) {
			// The slot's sprite is found in MainConfig by the name of the objective's current
			// sprite.
			Objectives[ObjectiveIndex].Show(Main.main.MainConfig.getSprite(_objective.LevelObjective.ObjectiveSprite.CurrentSprite.name)
				, Delay, _objective.Qtde, 0);
			Delay += 0.3f / Turbo;
			ObjectiveIndex++;
		}
	}

    void Update()
    {
        if (Input.anyKey)
            Turbo = 5;
    }
}
