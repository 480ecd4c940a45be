/*
 * Keeps the list of objective entries shown for the current board. Awake stores this component as
 * a static instance. UpdateObjectives then creates a LevelObjective from a prefab for each board
 * objective whose Qtde is above zero, places it under this transform and scales it.
 * GetSpecialObjective finds the entry linked to a given board objective.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelObjectives : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if several exist, the last one to wake is used. Level.Start reaches
    /// UpdateObjectives through it.
    /// </summary>
    public static LevelObjectives instance;

    public List<LevelObjective> Objectives = new List<LevelObjective>();

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
    }

    /// <summary>
    /// Entries are added in a fixed order: gold, chest, stone, metal, lava, thing, chain, ice,
    /// crystal, then tokens 1 to 5. Objectives with Qtde 0 or less get no entry. Each call adds new
    /// entries without clearing Objectives.
    /// </summary>
    public void UpdateObjectives()
    {
        if (Board.board.Objectives.SpecialToken1.Qtde > 0)
        {
            this.AddObjective("hud", "gold_tile", Board.board.Objectives.SpecialToken1);
        }
        if (Board.board.Objectives.Chest.Qtde > 0)
        {
            this.AddObjective("hud", "chest_closed", Board.board.Objectives.Chest);
        }
        if (Board.board.Objectives.Stone.Qtde > 0)
        {
            this.AddObjective("hud", "stone_01", Board.board.Objectives.Stone);
        }
        if (Board.board.Objectives.Metal.Qtde > 0)
        {
            this.AddObjective("hud", "metal1", Board.board.Objectives.Metal);
        }
        if (Board.board.Objectives.Lava.Qtde > 0)
        {
            this.AddObjective("hud", "lava_01", Board.board.Objectives.Lava);
        }
        if (Board.board.Objectives.Thing.Qtde > 0)
        {
            this.AddObjective("hud", "thing_01", Board.board.Objectives.Thing);
        }
        if (Board.board.Objectives.Chain.Qtde > 0)
        {
            this.AddObjective("hud", "chain", Board.board.Objectives.Chain);
        }
        if (Board.board.Objectives.Ice.Qtde > 0)
        {
            this.AddObjective("hud", "ice_01", Board.board.Objectives.Ice);
        }
        if (Board.board.Objectives.Crystal.Qtde > 0)
        {
            this.AddObjective("hud", "crystal", Board.board.Objectives.Crystal);
        }
        if (Board.board.Objectives.Token1.Qtde > 0)
        {
            // Token objectives use the sprite id stored on the objective itself.
            this.AddObjective(string.Empty, Board.board.Objectives.Token1.spriteID, Board.board.Objectives.Token1);
        }
        if (Board.board.Objectives.Token2.Qtde > 0)
        {
            this.AddObjective(string.Empty, Board.board.Objectives.Token2.spriteID, Board.board.Objectives.Token2);
        }
        if (Board.board.Objectives.Token3.Qtde > 0)
        {
            this.AddObjective(string.Empty, Board.board.Objectives.Token3.spriteID, Board.board.Objectives.Token3);
        }
        if (Board.board.Objectives.Token4.Qtde > 0)
        {
            this.AddObjective(string.Empty, Board.board.Objectives.Token4.spriteID, Board.board.Objectives.Token4);
        }
        if (Board.board.Objectives.Token5.Qtde > 0)
        {
            this.AddObjective(string.Empty, Board.board.Objectives.Token5.spriteID, Board.board.Objectives.Token5);
        }
    }

    /// <summary>
    /// Creates the prefab, puts it under this transform, links it through Set, scales it and
    /// records it. Set runs before the scale below, so if ObjectiveSprite is this same root sprite,
    /// the scale set here replaces the 0.6 chest scale from Set.
    /// </summary>
    private void AddObjective(string image, string spriteId, BoardObjective _objective)
    {
        GameObject objectiveObject = (GameObject)Instantiate(Resources.Load("Prefabs/LevelObjective"));
        objectiveObject.transform.SetParent(this.transform);
        LevelObjective levelObjective = objectiveObject.GetComponent<LevelObjective>();
        levelObjective.Set(spriteId, _objective);

        // The chest is recognised by its sprite id. Any objective passed "chest_closed" gets 0.5;
        // all others get 0.85.
        if(spriteId == "chest_closed")
            objectiveObject.GetComponent<tk2dSprite>().scale = new Vector3(0.5f, 0.5f, 0.5f);
        else
            objectiveObject.GetComponent<tk2dSprite>().scale = new Vector3(0.85f, 0.85f, 0.85f);
        this.Objectives.Add(levelObjective);
    }

    /// <summary>
    /// Returns the first entry linked to the given board objective. It returns null when that
    /// objective has no entry, for example because its Qtde was zero when UpdateObjectives ran.
    /// </summary>
    public LevelObjective GetSpecialObjective(BoardObjective _qual)
    {
        foreach (LevelObjective objective in this.Objectives)
        {
            if (objective.Objective == _qual)
            {
                return objective;
            }
        }
        return null;
    }
}
