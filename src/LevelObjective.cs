/*
 * Draws one objective entry in the display. Set links this entry and its board objective to each
 * other and picks the sprite. FixedUpdate eases a displayed Value toward the remaining count and
 * shows completed/total. When Value reaches zero it hides the label, shows the completed marker,
 * and on the first such frame plays a sound and, except for the chest, spawns a score popup.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using TMPro;
using DG.Tweening;

public class LevelObjective : MonoBehaviour
{
    public BoardObjective Objective;
    public tk2dSprite ObjectiveSprite;
    public TextMeshPro label;
    public GameObject Completed;
    public float Value;

    void Start()
    {

    }

    void FixedUpdate()
    {
        int remaining = Objective.Qtde - Objective.QtdeCompleted;
        if (remaining < Value)
        {
            // The clamp stops Value from passing the target. With remaining 3, Value 5 and a fixed
            // step of 0.02 s, each step subtracts 0.4, so Value reaches 3 after five steps.
            Value = Mathf.Clamp(Value - (Time.fixedDeltaTime * 20f), remaining, Value);
        }
        if (remaining > Value)
        {
            Value = Mathf.Clamp(Value + (Time.fixedDeltaTime * 20f), Value, remaining);
        }
        // The text shows the exact counts; Value only drives the completed check.
        label.SetText("{0}/{1}", Objective.QtdeCompleted, Objective.Qtde);
        // Value falls below zero only if remaining is negative, that is, when more are completed
        // than required.
        if (Value < 0f)
        {
            Value = 0f;
            label.text = " x 0";
        }
        if (Value <= 0f)
        {
            label.gameObject.SetActive(false);

            // The marker is still inactive only on the first frame at zero, so the sound and popup
            // fire once. If remaining rises again, the marker is hidden and they can fire again.
            if (!Completed.gameObject.activeSelf)
            {
                if (Objective != Board.board.Objectives.Chest)
                    ScoreEffect.SpawnGlobal(5000, transform.position, 1, 0.5f);

                MasterAudio.PlaySound("sfx_objectivecompleted");
            }

            Completed.gameObject.SetActive(true);


        }
        else
        {
            label.gameObject.SetActive(true);
            Completed.gameObject.SetActive(false);
        }
    }

    public void Set(string spriteId, BoardObjective _objective)
    {



        Objective = _objective;
        _objective.LevelObjective = this;

        if (_objective == Board.board.Objectives.SpecialToken1)
        {
            this.ObjectiveSprite.GetComponent<tk2dSprite>().SetSprite("gold_tile");
        }
        else if (_objective == Board.board.Objectives.Chest)
        {
            this.ObjectiveSprite.scale = Vector3.one * 0.6f;
            this.ObjectiveSprite.GetComponent<tk2dSprite>().SetSprite("chest_closed");
        }
        else
        {
            this.ObjectiveSprite.GetComponent<tk2dSprite>().SetSprite(spriteId);
        }

        // Starting Value at the current remaining count avoids a count-up from zero. It also keeps
        // the completion branch from firing on the first FixedUpdate.
        this.Value = Objective.Qtde - Objective.QtdeCompleted;
    }

    public void Glow()
    {
        // Skipped while any tween on this transform is running. Two yoyo loops scale up to 1.1 and
        // back over 0.6 s.
        if (!DOTween.IsTweening(this.transform))
        {
            this.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.InOutBounce).SetLoops(2, LoopType.Yoyo);
        }
    }

}
