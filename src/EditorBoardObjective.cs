/*
 * Keeps one editor objective row in step with the board. Every physics step it reads the objective
 * chosen by ObjectiveType from the shared board, writes its count into the label, and shows or
 * hides the row by scaling it to one or zero. Token objectives show whenever a sprite ID is set
 * and take that sprite. Obstacle objectives cap their count at how many of that obstacle the board
 * statistics report. Plus and Minus change the count of the objective last read.
 */
using UnityEngine;
using TMPro;

public class EditorBoardObjective : MonoBehaviour
{
	/// <summary>
	/// Refreshed in each FixedUpdate, so Plus and Minus act on whatever objective ObjectiveType
	/// last selected.
	/// </summary>
	public BoardObjective Objective;
	public BoardObjectiveType ObjectiveType;
	public TextMeshProUGUI label;

	/// <summary>
	/// The label is the first TextMeshProUGUI found on this object or its children.
	/// </summary>
	void Start()
	{
		label = gameObject.GetComponentInChildren<TextMeshProUGUI>();
	}

	void Update()
	{

	}

	void FixedUpdate()
	{
		switch (ObjectiveType)
		{
			// Special-token and chest rows show only when the count is above zero.
			case BoardObjectiveType.SpecialToken1:

				Objective = Board.board.Objectives.SpecialToken1;
				label.text = "x " + Objective.Qtde;
				transform.localScale = (Objective.Qtde > 0) ? Vector3.one : Vector3.zero;
			
			break;
		
			// Token rows show for any sprite ID, even at a count of zero, and then leave the label
			// blank.
			case BoardObjectiveType.Token1:

				Objective = Board.board.Objectives.Token1;
				label.text = (Objective.Qtde > 0) ? "x " + Objective.Qtde : string.Empty;
				transform.localScale = (Objective.spriteID != string.Empty ? Vector3.one : Vector3.zero);
				if (Objective.spriteID != string.Empty)
				{
					// The sprite is looked up again from the sprite ID on every step.
					gameObject.GetComponent<UnityEngine.UI.Image>().sprite = Board.board.getLevelItemSprite(Objective.spriteID);
				}

			break;

			case BoardObjectiveType.Token2:
				
				Objective = Board.board.Objectives.Token2;
				label.text = (Objective.Qtde > 0) ? "x " + Objective.Qtde : string.Empty;
				transform.localScale = (Objective.spriteID != string.Empty ? Vector3.one : Vector3.zero);
				if (Objective.spriteID != string.Empty)
				{
					gameObject.GetComponent<UnityEngine.UI.Image>().sprite = Board.board.getLevelItemSprite(Objective.spriteID);
				}
			
			break;
			
			case BoardObjectiveType.Token3:
				
				Objective = Board.board.Objectives.Token3;
				label.text = (Objective.Qtde > 0) ? "x " + Objective.Qtde : string.Empty;
				transform.localScale = (Objective.spriteID != string.Empty ? Vector3.one : Vector3.zero);
				if (Objective.spriteID != string.Empty)
				{
					gameObject.GetComponent<UnityEngine.UI.Image>().sprite = Board.board.getLevelItemSprite(Objective.spriteID);
				}
			
			break;
			
			case BoardObjectiveType.Token4:
				
				Objective = Board.board.Objectives.Token4;
				label.text = (Objective.Qtde > 0) ? "x " + Objective.Qtde : string.Empty;
				transform.localScale = (Objective.spriteID != string.Empty ? Vector3.one : Vector3.zero);
				if (Objective.spriteID != string.Empty)
				{
					gameObject.GetComponent<UnityEngine.UI.Image>().sprite = Board.board.getLevelItemSprite(Objective.spriteID);
				}
			
			break;
			
			case BoardObjectiveType.Token5:
				
				Objective = Board.board.Objectives.Token5;
				label.text = (Objective.Qtde > 0) ? "x " + Objective.Qtde : string.Empty;
				transform.localScale = (Objective.spriteID != string.Empty ? Vector3.one : Vector3.zero);
				if (Objective.spriteID != string.Empty)
				{
					gameObject.GetComponent<UnityEngine.UI.Image>().sprite = Board.board.getLevelItemSprite(Objective.spriteID);
				}
			
			break;
		
			case BoardObjectiveType.Chest:

				Objective = Board.board.Objectives.Chest;
				label.text = "x " + Objective.Qtde;
				transform.localScale = (Objective.Qtde > 0) ? Vector3.one : Vector3.zero;

			break;

			// A count above what the board holds is cut down, for example 12 with 8 ice on the
			// board becomes 8. The row hides when the board has no ice, whatever the count.
			case BoardObjectiveType.Ice:

				Objective = Board.board.Objectives.Ice;

				if (Objective.Qtde > Board.board.Statistics.Ice)
					Objective.Qtde = Board.board.Statistics.Ice;
				label.text = "x " + Objective.Qtde;
				transform.localScale = (Board.board.Statistics.Ice > 0) ? Vector3.one : Vector3.zero;

			break;
		
			// Crystal objectives are capped by the Box statistic.
			case BoardObjectiveType.Crystal:
				
				Objective = Board.board.Objectives.Crystal;
				
				if (Objective.Qtde > Board.board.Statistics.Box)
					Objective.Qtde = Board.board.Statistics.Box;
				label.text = "x " + Objective.Qtde;
				transform.localScale = (Board.board.Statistics.Box > 0) ? Vector3.one : Vector3.zero;
			
			break;
			
			case BoardObjectiveType.Stone:
				
				Objective = Board.board.Objectives.Stone;
				
				if (Objective.Qtde > Board.board.Statistics.Stone)
					Objective.Qtde = Board.board.Statistics.Stone;
				label.text = "x " + Objective.Qtde;
				transform.localScale = (Board.board.Statistics.Stone > 0) ? Vector3.one : Vector3.zero;
			
			break;
			
			case BoardObjectiveType.Metal:
				
				Objective = Board.board.Objectives.Metal;
				
				if (Objective.Qtde > Board.board.Statistics.Metal)
					Objective.Qtde = Board.board.Statistics.Metal;
				label.text = "x " + Objective.Qtde;
				transform.localScale = (Board.board.Statistics.Metal > 0) ? Vector3.one : Vector3.zero;
			
			break;
			
			case BoardObjectiveType.Lava:
				
				Objective = Board.board.Objectives.Lava;
				
				if (Objective.Qtde > Board.board.Statistics.Lava)
					Objective.Qtde = Board.board.Statistics.Lava;
				label.text = "x " + Objective.Qtde;
				transform.localScale = (Board.board.Statistics.Lava > 0) ? Vector3.one : Vector3.zero;
			
			break;
			
			// Thing objectives are measured against the Virus statistic.
			case BoardObjectiveType.Thing:
				
				Objective = Board.board.Objectives.Thing;
				
				if (Objective.Qtde > Board.board.Statistics.Virus)
					Objective.Qtde = Board.board.Statistics.Virus;
				label.text = "x " + Objective.Qtde;
				transform.localScale = (Board.board.Statistics.Virus > 0) ? Vector3.one : Vector3.zero;
			
			break;
			
			case BoardObjectiveType.Chain:
				
				Objective = Board.board.Objectives.Chain;
				
				if (Objective.Qtde > Board.board.Statistics.Chain)
					Objective.Qtde = Board.board.Statistics.Chain;
				label.text = "x " + Objective.Qtde;
				transform.localScale = (Board.board.Statistics.Chain > 0) ? Vector3.one : Vector3.zero;
			
			break;
		}
	}

	/// <summary>
	/// Left Alt adds 100 and takes priority over Left Shift, which adds 10; otherwise 1 is added.
	/// No upper limit applies here, and obstacle counts are cut back on the next FixedUpdate.
	/// </summary>
	public void Plus()
	{
		bool multiply = false;
		bool multiply10 = false;

		if (Input.GetKey(KeyCode.LeftAlt)) multiply = true;
		if (Input.GetKey(KeyCode.LeftShift)) multiply10 = true;

		Objective.Qtde += multiply ? 100 : multiply10 ? 10 : 1;
	}

	/// <summary>
	/// Uses the same step sizes as Plus, but the result never drops below zero, so 7 minus 10 gives
	/// 0.
	/// </summary>
	public void Minus()
	{
		bool multiply = false;
		bool multiply10 = false;
		
		if (Input.GetKey(KeyCode.LeftAlt)) multiply = true;
		if (Input.GetKey(KeyCode.LeftShift)) multiply10 = true;
		
		Objective.Qtde -= multiply ? 100 : multiply10 ? 10 : 1;

		if (Objective.Qtde < 0)
			Objective.Qtde = 0;
	}
}
