/*
 * Drives the level's star and score display from the animated score and the three star targets in
 * Board.board.Info. Each frame, Update sets the fill of each star icon and its help copy, the
 * points still needed for each star, and a progress bar split into three segments. FixedUpdate
 * fires each star's reached effect once, through the Ready flags. Pointer enter and exit fade the
 * score help panel in and out.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelScore : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    public Image           Star1;
    public Image           Star2;
    public Image           Star3;
    public Image           Star1Help;
    public Image           Star2Help;
    public Image           Star3Help;
    public AnimatedValue   CurrentScore;
    public Image           ProgressBar;
    public CanvasGroup     ScoreHelp;
    public TMPro.TextMeshProUGUI    labelScore1;
    public TMPro.TextMeshProUGUI    labelScore2;
    public TMPro.TextMeshProUGUI    labelScore3;
    
    /// <summary>
    /// Progress bar fill values at which the first, second and third star targets sit.
    /// </summary>
    private const float Star1Fill = 0.21f;
    private const float Star2Fill = 0.53f;
    private const float Star3Fill = 0.91f;

    [Header ( "RunTime" )]
    public bool           Star1Ready;
    public bool           Star2Ready;
    public bool           Star3Ready;
    public bool           HelpVisible;
    public static LevelScore instance;

    public void Awake ( ) {
        instance = this;
    }

    private void Start ( ) {
        Star1.gameObject.SetActive ( true );
        Star2.gameObject.SetActive ( true );
        Star3.gameObject.SetActive ( true );
        Star1.fillAmount = 0;
        Star2.fillAmount = 0;
        Star3.fillAmount = 0;
        ScoreHelp.alpha = 0;
    }

    private void Update ( ) {

        // Maps score over target to 0.15 + ratio × 0.52. With a target of 1000 and a score of 500,
        // the fill is 0.15 + 0.26 = 0.41. At the target it is about 0.67.
        Star1.fillAmount = 0.15f + CurrentScore.CurrentValue / Board.board.Info.Star1Score * 0.52f;
        Star2.fillAmount = 0.15f + CurrentScore.CurrentValue / Board.board.Info.Star2Score * 0.52f;
        Star3.fillAmount = 0.15f + CurrentScore.CurrentValue / Board.board.Info.Star3Score * 0.52f;
        // Once the score goes past a star's target, that star snaps to a full fill.
        if ( Star1.fillAmount > 0.67 ) {
            Star1.fillAmount = 1;
        }
        if ( Star2.fillAmount > 0.67f ) {
            Star2.fillAmount = 1;
        }
        if ( Star3.fillAmount > 0.67f ) {
            Star3.fillAmount = 1;
        }

        Star1Help.fillAmount = Star1.fillAmount;
        Star2Help.fillAmount = Star2.fillAmount;
        Star3Help.fillAmount = Star3.fillAmount;

        // Points still missing, clamped between 0 and the target. With a target of 1000 and a
        // score of 400 it shows 600. It shows 0 once the target is passed.
        labelScore1.text = ( ( int )Mathf.Clamp ( Board.board.Info.Star1Score - CurrentScore.CurrentValue, 0, Board.board.Info.Star1Score ) ).ToString ( );
        labelScore2.text = ( ( int )Mathf.Clamp ( Board.board.Info.Star2Score - CurrentScore.CurrentValue, 0, Board.board.Info.Star2Score ) ).ToString ( );
        labelScore3.text = ( ( int )Mathf.Clamp ( Board.board.Info.Star3Score - CurrentScore.CurrentValue, 0, Board.board.Info.Star3Score ) ).ToString ( );

        // Interpolates piece by piece between the star marks. With targets of 1000 and 2000 and a
        // score of 1500, the fill is 0.21 + 0.5 × 0.32 = 0.37.
        if ( CurrentScore.CurrentValue <= Board.board.Info.Star1Score ) {
            ProgressBar.fillAmount = CurrentScore.CurrentValue / Board.board.Info.Star1Score * Star1Fill;
        }
        else if ( CurrentScore.CurrentValue <= Board.board.Info.Star2Score ) {
            ProgressBar.fillAmount = Star1Fill + ( CurrentScore.CurrentValue - Board.board.Info.Star1Score ) / ( Board.board.Info.Star2Score - Board.board.Info.Star1Score ) * ( Star2Fill - Star1Fill );
        }
        else {
            ProgressBar.fillAmount = Star2Fill + ( CurrentScore.CurrentValue - Board.board.Info.Star2Score ) / ( Board.board.Info.Star3Score - Board.board.Info.Star2Score ) * ( Star3Fill - Star2Fill );
        }
    }

    /// <summary>
    /// Checks the three targets in order, so a large jump in score can reach more than one star in
    /// the same step.
    /// </summary>
    private void FixedUpdate ( ) {
        if ( ( ! Star1Ready ) && ( CurrentScore.CurrentValue >= Board.board.Info.Star1Score ) ) {
            Star1Ready = true;
            labelScore1.gameObject.SetActive ( false );
            ShowStar ( Star1, Star1Help );
            MasterAudio.PlaySound ( "1Star" );
        }
        if ( ( ! Star2Ready ) && ( CurrentScore.CurrentValue >= Board.board.Info.Star2Score ) ) {
            Star2Ready = true;
            labelScore2.gameObject.SetActive ( false );
            ShowStar ( Star2, Star2Help );
            MasterAudio.PlaySound ( "2Star" );
        }
        if ( ( ! Star3Ready ) && ( CurrentScore.CurrentValue >= Board.board.Info.Star3Score ) ) {
            Star3Ready = true;
            labelScore3.gameObject.SetActive ( false );
            ShowStar ( Star3, Star3Help );
            MasterAudio.PlaySound ( "3Star" );
        }
    }

    /// <summary>
    /// Starts endless yoyo tweens that squash and bob the parents of both the star and its help
    /// copy. Nothing here stops them.
    /// </summary>
    private void ShowStar ( Image star, Image star2 ) {
        star.transform.parent.DOScale  (new Vector3( 1f, 0.9f, 1f), 0.5f ).SetEase ( Ease.InBack).SetLoops ( -1, LoopType.Yoyo );
        star.transform.parent.DOLocalMoveY ( 3f, 0.5f, false ).SetEase (Ease.InOutSine).SetLoops (-1, LoopType.Yoyo ).SetRelative ( );
        star2.transform.parent.DOScale  (new Vector3( 1f, 0.9f, 1f), 0.5f ).SetEase ( Ease.InBack).SetLoops ( -1, LoopType.Yoyo );
        star2.transform.parent.DOLocalMoveY ( 3f, 0.5f, false ).SetEase (Ease.InOutSine).SetLoops (-1, LoopType.Yoyo ).SetRelative ( );
    }

    /// <summary>
    /// The HelpVisible flag stops repeated enter or exit events from starting fade tweens that
    /// overlap.
    /// </summary>
    public void OnPointerEnter ( PointerEventData eventData ) {
        if ( HelpVisible == false ) {
            HelpVisible = true;
            DOTween.To ( ( ) => ScoreHelp.alpha, x => ScoreHelp.alpha = x, 1f, 0.5f );
        }
    }

    public void OnPointerExit ( PointerEventData eventData ) {
        if ( HelpVisible == true ) {
            HelpVisible = false;
            DOTween.To ( ( ) => ScoreHelp.alpha, x => ScoreHelp.alpha = x, 0f, 0.5f );
        }
    }
}
