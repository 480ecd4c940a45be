/*
 * SpawnChest takes a chest from the pool, and Spawn awards 5000 score and one chest objective
 * unit, then runs an open animation. That animation may hand one pending level item to the player.
 * Board.board.ChestsAnimating marks the chest currently animating. A chest spawned while another
 * one animates is shifted 100 units sideways. The mark is cleared when the animation's last fade
 * completes, just before the chest despawns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class ChestCompleted : MonoBehaviour {
    public SpriteRenderer Chest;
    public SpriteRenderer item;
    public SpriteRenderer ChestOpen;
    // Use this for initialization
    void Start () {
    }
    // Update is called once per frame
    void Update () {

    }
    public static void SpawnChest (Vector3 position) {
        PoolManager.Pools["BoardItems"].Spawn("ChestCompleted", position, Quaternion.identity).GetComponent<ChestCompleted>().Spawn();
    }
    void Spawn () {
        if (Board.board.ChestsAnimating) {
            // If the animating chest lies left of this one, this chest moves 100 right; otherwise
            // it moves 100 left, so the two don't overlap.
            DoChestAnimation(Board.board.ChestsAnimating.transform.position.x < transform.position.x ? 100 : -100);
        }
        else DoChestAnimation();
        ScoreEffect.Spawn(5000, transform.position, 1, 0.5f);
        Board.board.Objectives.Chest.QtdeCompleted++;
    }
    /// <summary>
    /// Polls every 0.5s until no chest is marked as animating, then starts this chest's animation.
    /// </summary>
    IEnumerator WaitEndChestAnimation () {
        while (Board.board.ChestsAnimating) {
            yield return new WaitForSeconds(0.5f);
        }
        DoChestAnimation();
    }
    public void OnSpawned () {
        Chest.color = new Color(1, 1, 1, 1);
        ChestOpen.gameObject.SetActive(true);
        ChestOpen.color = new Color(1, 1, 1, 0);
        item.color = new Color(1, 1, 1, 0);
        transform.localScale = Vector3.one * 0.7f;
        transform.DOScale(Vector3.one, 1).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// All steps are scheduled by absolute delays. The chest moves over 0-2s and opens over 2-3s.
    /// The item appears and flies over 3-5s while the chest closes over 4-5s. Chest and item fade
    /// out over 6-7s, then the mark clears and the chest despawns.
    /// </summary>
    void DoChestAnimation (int OffX=0) {
        Board.board.LastMovementTickCount = -6;
        Board.board.ChestsAnimating = this;
        bool IsNotComplet = false;
        // At most one item is awarded. The first item of the current level with QtdeFound below
        // Qtde gets one more found and has its sprite shown, and the break stops the search.
        foreach (LevelItem item in Main.main.player.SaveData.LevelItems) {
            if (item.Level == Main.main.player.SaveData.Level) {
                if (item.QtdeFound < item.Qtde) {
                    this.item.sprite = Board.board.getLevelItemSprite(item.ItemName);
                    item.QtdeFound ++;
                    IsNotComplet = true;
                    Main.main.player.LevelItemFound (item.ItemName);
                    break;
                }
            }
        }
        transform.DOMove(new Vector3(OffX, -64f, 0), 2).SetEase(Ease.InOutSine).SetRelative();
        ChestOpen.DOFade(1, 1).SetDelay(2).OnComplete(() => {
            Chest.color = new Color(1, 1, 1, 0);
        });
        MasterAudio.PlaySound("sfx_chest_open", 1, null, 2);
        item.transform.localPosition = new Vector3(6, 18, -1);
        item.transform.localScale = Vector3.one * 0.2f;
        item.DOFade(1, 0.2f).SetDelay(3f);
        MasterAudio.PlaySound("sfx_item_found", 1, null, 3);
        item.transform.DOLocalPath(new Vector3[] { new Vector3(6, 18, -1), new Vector3(100, 50, -1), new Vector3(0, 70, -1) }, 2, PathType.CatmullRom, PathMode.Full3D, 10).SetDelay(3).SetEase(Ease.InOutSine);
        item.transform.DOScale(0.55f, 1).SetDelay(3).SetEase(Ease.OutBack);
        Chest.DOFade(1, 1).SetDelay(4);
        ChestOpen.DOFade(0, 1).SetDelay(4);
        Chest.DOFade(0, 1).SetDelay(6);
        item.DOFade(0, 1).SetDelay(6).OnComplete(() => {
            Board.board.ChestsAnimating = null;
            PoolManager.Pools["BoardItems"].Despawn(transform);
        });
        MasterAudio.PlaySound("sfx_hide", 1, null, 6);
        MasterAudio.PlaySound("sfx_menu_in");
    }
}
