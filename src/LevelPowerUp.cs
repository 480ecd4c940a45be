/*
 * Drives one power-up slot in the level's power-up bar: it tracks the saved token charge, animates
 * the fill, glow and lightning ring, and turns pointer input into a power-up use. Update and
 * FixedUpdate poll PowerUpSave every frame and set visibility, readiness and tweens from it.
 * Hammer is used by a tap that arms FazShuffleQuandoTiverTudoParado; FixedUpdate then waits for an
 * idle board before shuffling. Sword, Staff and Mace are dragged from the bar onto the board:
 * OnBeginDrag lifts the sprite onto GameCanvas, OnEndDrag starts the matching coroutine when
 * LevelPowerUpBar has affected tokens, and BackToStartPosition returns the sprite and clears
 * UsingPowerUp.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using DigitalRuby.ThunderAndLightning;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Runs in the editor too, so Start and Update each check Application.isPlaying before touching
/// game state.
/// </summary>
[ExecuteInEditMode]
public class LevelPowerUp : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerDownHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [Header("Base")]
    public Image ItemSprite;
    /// <summary>
    /// Rect of the icon that is scaled, dragged to the board and animated back.
    /// </summary>
    public RectTransform ItemSpriteRect;
    public Image PowerFill;
    public Image PowerToFill;
    public Image PowerToFillBase;
    public Image PowerGlow;
    public RectTransform GameCanvas;
    public GameObject btUpgrade; 
    public TextMeshProUGUI labelLevel;
    public TextMeshProUGUI labelFillValue;
    /// <summary>
    /// Lightning ring shown around the slot for levels 2 and 3 while the power-up is charged;
    /// driven from FixedUpdate.
    /// </summary>
    public LightningBoltShapeSphereScript Raio;
    public RectTransform PadLock;


    [Header("Config")]
    public LevelPowerUps PowerUp;
    public Sprite Sprite;

    public int TokensToUnlock = 50;

    public int PriceToUpgrade1 = 500;
    public int PriceToUpgrade2 = 500;

    [Header("RunTime")]
    public PowerUpSave PowerUpSave;

    /// <summary>
    /// Set on the frame the token count first reaches TokensToUnlock and cleared when it drops
    /// back, so the ready sound and looping tweens start once per charge.
    /// </summary>
    public bool ReadyForUse;
    /// <summary>
    /// Infinite yoyo loops for the ready glow and pulse; they must be killed or they keep running.
    /// </summary>
    public Tweener ActiveTween;
    public Tweener ActiveTween2;

    /// <summary>
    /// Anchored position inside OldCanvas saved at drag start and used by BackToStartPosition as
    /// the return target.
    /// </summary>
    public Vector3 startPosition;

    public Vector3 globalMousePos;
    /// <summary>
    /// Original parent of the icon, restored after a drag or a Mace hit.
    /// </summary>
    public RectTransform OldCanvas;
    private float fillValue;
    /// <summary>
    /// Guards the fill tween so Update does not start a new one every frame while the previous one
    /// is still running.
    /// </summary>
    private bool AnimandoFill;

    /// <summary>
    /// Set by FazShuffle and consumed by FixedUpdate once the board is idle.
    /// </summary>
    public bool FazShuffleQuandoTiverTudoParado;
    /// <summary>
    /// True from the moment a power-up is used until its sprite is back (or 2.2 s after a shuffle);
    /// keeps the icon visible and the empty base hidden meanwhile.
    /// </summary>
    private bool UsingPowerUp;
    
    void Start()
    {

        if (!Application.isPlaying)
        {//Não é runtime
            return;
        }

        // Captured before any drag so the icon can always be reparented back here.
        OldCanvas = ItemSprite.transform.parent.GetComponent<RectTransform>();

        Raio.gameObject.SetActive(false);

        ItemSprite.sprite = Sprite;
        labelFillValue.gameObject.SetActive(false);
        PowerUpSave = Main.main.player.GetPowerUpSave(PowerUp);


        // Glow starts fully transparent; it only fades in through ActiveTween once ready.
        PowerGlow.color = new Color(PowerGlow.color.r, PowerGlow.color.g, PowerGlow.color.b, 0);

        ControlLevelUnlock();
    }

    /// <summary>
    /// Refreshes the level badge and lock state; called at Start and after the cheat level change,
    /// since Update does not redo it.
    /// </summary>
    public void ControlLevelUnlock()
    {
        // Level 1 shows "I", level 2 "II", and any other value "III".
        labelLevel.text = PowerUpSave.Level == 1 ? "I" :(PowerUpSave.Level == 2 ? "II" : "III");

        labelLevel.transform.parent.gameObject.SetActive(PowerUpSave.Unlocked);

        PadLock.gameObject.SetActive(!PowerUpSave.Unlocked);

        ItemSprite.gameObject.SetActive(PowerUpSave.Unlocked);

    }
    public bool Draging;

    /// <summary>
    /// Polling loop that keeps the slot's visuals in step with PowerUpSave; nothing here consumes
    /// tokens.
    /// </summary>
    void Update()
    {

        // Checked before the edit-mode return, and keeps the UI blocked each frame while a shuffle
        // is pending.
        if (FazShuffleQuandoTiverTudoParado)
        {
            Main.main.SetBlockedUITickCount(0.3f);
        }

        if (!Application.isPlaying)
        {//Não é runtime
            // In the editor the object is renamed after its PowerUp value, e.g. "PowerUp_Hammer".
            this.name = "PowerUp_"+ PowerUp.ToString();
            return;
        }

        // The upgrade button only appears for unlocked power-ups below level 3.
        this.btUpgrade.gameObject.SetActive(this.PowerUpSave.Unlocked && this.PowerUpSave.Level < 3);
         

        // The slot being dragged grows to 1.1 and the others shrink back to 1; the IsTweening
        // checks stop a new scale tween from restarting the current one every frame.
        if (LevelPowerUpBar.instance.ActivePowerUp == this)
        {
            if (ItemSpriteRect.transform.localScale.x <= 1 && !DOTween.IsTweening(ItemSpriteRect))
                ItemSpriteRect.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.OutBack);
        }

        if (LevelPowerUpBar.instance.ActivePowerUp != this)
        {
            if (ItemSpriteRect.transform.localScale.x > 1 && !DOTween.IsTweening(ItemSpriteRect))
                ItemSpriteRect.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InBack);
        }

        this.fillValue = this.PowerUpSave.Unlocked ? this.PowerUpSave.Tokens / TokensToUnlock : 1;

        labelFillValue.text = Mathf.FloorToInt(Mathf.Clamp(fillValue*100, 0, 100) )+"%";

        if (fillValue >= 1)
        {
            this.labelFillValue.gameObject.SetActive(false);
        }

        if (PowerFill.fillAmount != fillValue && !AnimandoFill)
        {

            // Tweens the fill toward fillValue over 0.4 s; AnimandoFill is cleared on completion
            // so a later change can start another tween.
            DOTween.To(() => this.PowerFill.fillAmount, x => this.PowerFill.fillAmount = x, fillValue, 0.4f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                AnimandoFill = false;
            });

            AnimandoFill = true;
        }

        // The two fill images always show the same amount; which one is visible depends on the
        // lines below.
        PowerToFill.fillAmount = PowerFill.fillAmount;
        // While unlocked exactly one of icon and empty base is shown: the icon when full or in
        // use, the base otherwise.
        ItemSprite.gameObject.SetActive(this.PowerUpSave.Unlocked && (PowerToFill.fillAmount >= 1 || UsingPowerUp));
        PowerToFillBase.gameObject.SetActive(this.PowerUpSave.Unlocked && ( PowerToFill.fillAmount < 1 && !UsingPowerUp ));



        if (PowerUpSave.Tokens >= TokensToUnlock)
        {
            if (!ReadyForUse)
            {
                ReadyForUse = true;

                // The ready sound only plays once the board has recorded at least one movement.
                if (Board.board.Statistics.Movements > 0)
                {
                    MasterAudio.PlaySound("sfx-powerup-ready");
                }

                // Glow pulses between transparent and 0.4 alpha every 0.5 s, and the icon breathes
                // to 1.05 scale, both until killed.
                ActiveTween = DOTween.ToAlpha(() => this.PowerGlow.color, x => this.PowerGlow.color = x, 0.4f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                ActiveTween2= ItemSpriteRect.transform.DOScale(Vector3.one * 1.05f, 1).SetLoops(-1, LoopType.Yoyo);
            }
        }
        else
        {
            if (ActiveTween != null)
                ActiveTween.Kill();

            if (ActiveTween2 != null)
                ActiveTween2.Kill();

            // Leaving the ready state also resets the glow to transparent, since killing the tween
            // leaves it at whatever alpha it had reached.
            if (ReadyForUse)
            {
                ReadyForUse = false;
                PowerGlow.color = new Color(PowerGlow.color.r, PowerGlow.color.g, PowerGlow.color.b, 0);
                ActiveTween.Kill();
                ActiveTween2.Kill();
            }
        }

        if(Main.main.MainConfig.CheatMode && Input.GetKey(KeyCode.U))
        {
            PowerUpSave.Unlocked = true;
        }
    }

    /// <summary>
    /// A tap on a locked slot only wobbles the padlock; on an unlocked Hammer it starts a shuffle
    /// when ready, while other types merely grow when full and wait for a drag.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {

        if (!PowerUpSave.Unlocked)
        {
            PadLock.transform.DOScale(Vector3.one * 1.1f, 0.3f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutBack);
            MasterAudio.PlaySound("sfx_padlock");
            return;
        }

        if (Main.main.MainConfig.CheatMode)
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                // Cheat: each Shift-click cycles the level 1, 2, 3, then back to 1.
                PowerUpSave.Level++;
                if (PowerUpSave.Level > 3)
                {
                    PowerUpSave.Level = 1;
                }

                ControlLevelUnlock();
            }

            if (Input.GetKey(KeyCode.LeftControl))
            {
                PowerUpSave.Tokens = 500;
            }
        }

       
        if (PowerUp == LevelPowerUps.Hammer)
        {

            // Closes the unlock form first so it does not cover the board during use.
            if (LevelInterface.instance.formPowerUpUnlocked.gameObject.activeSelf)
            {
                LevelInterface.instance.formPowerUpUnlocked.Close();
            }

            if (ReadyForUse)
            {
                FazShuffle();
                UsingPowerUp = true;
                return;
            }
        }
        else
        {
            if (fillValue < 1)
                return;

            ItemSpriteRect.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.OutBack);

        }
        
        
    }

    /// <summary>
    /// Runs the deferred shuffle and manages the lightning ring.
    /// </summary>
    public void FixedUpdate()
    {
        if(this.FazShuffleQuandoTiverTudoParado)
        {

            // Waits until the board has been still for more than 0.5 and EstaTudoRealmenteParado
            // confirms it, so the shuffle never overlaps falling or matching tokens.
            if (Board.board.ParadoTickCount > 0.5f)
            {
                if (Board.board.EstaTudoRealmenteParado())
                {
                    FazShuffleQuandoTiverTudoParado = false;

                    Main.main.SetBlockedUITickCount(2);

                    // The value passed drops with level: 0.5 at level 1, 0.3 at level 2, 0 at
                    // level 3.
                    LevelInterface.instance.FazShuffle( this.PowerUpSave.Level == 1 ? 0.5f : (this.PowerUpSave.Level == 2 ? 0.3f : 0f));

                    // UsingPowerUp is cleared 2.2 s later, just after the 2-second UI block set
                    // above.
                    DOVirtual.DelayedCall(2.2f, ()=> {
                        UsingPowerUp = false;
                    });
                }
            }

        }

        if(this.PowerUpSave.Level == 1)
        {
            Raio.gameObject.SetActive(false);
        }
        else if (this.PowerUpSave.Tokens >= TokensToUnlock)
        {

            // The grow-in from zero to scale 10 starts only on the frame the ring is switched on,
            // because SetActive(true) follows this check.
            if (!Raio.gameObject.activeSelf)
            {
                this.Raio.transform.localScale = Vector3.zero;
                this.Raio.transform.DOScale(Vector3.one * 10, 0.3f).SetEase(Ease.OutBack);
            }
            Raio.gameObject.SetActive(true);
            // Level 2 uses radius 2, level 3 radius 5.
            Raio.Radius = this.PowerUpSave.Level == 2 ? 2 : 5; //Se for level 2 raio=2 , se não então é 5

            

        }
        else if (Raio.gameObject.activeSelf && !DOTween.IsTweening(Raio.transform))
        {
            // When charge is lost the ring shrinks after a 1 s delay and is disabled at the end;
            // the IsTweening check keeps it from being rescheduled every frame.
            this.Raio.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).SetDelay(1f).OnComplete(() => {
                this.Raio.gameObject.SetActive(false);
            });
        }

    }

    /// <summary>
    /// Hammer cannot be dragged, and other types need a full charge; otherwise the drag does
    /// nothing and Draging stays false.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {

        if (LevelInterface.instance.formPowerUpUnlocked.gameObject.activeSelf)
        {
            LevelInterface.instance.formPowerUpUnlocked.Close();
        }

        if (PowerUp == LevelPowerUps.Hammer)
        {
            return;
        }
        else
        {
            if (fillValue < 1)
                return;
        }

        UsingPowerUp = true;

        startPosition = ItemSpriteRect.anchoredPosition;
        LevelPowerUpBar.instance.ActivePowerUp = this;
        // Reparenting to GameCanvas lets the icon move over the board and drawn last on top of it.
        ItemSpriteRect.SetParent(GameCanvas);
        ItemSpriteRect.SetAsLastSibling();


        this.Draging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {

        HideHelp();

        if (fillValue < 1)
            return;

        // Converts the pointer's screen point to a world point on GameCanvas; if the conversion
        // fails the icon keeps its last position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(GameCanvas, eventData.position, eventData.pressEventCamera, out this.globalMousePos))
        {
            ItemSpriteRect.position = globalMousePos;
        }

        Draging = true;
    }

    /// <summary>
    /// OnEndDrag ignores drags that never began. A use only happens when LevelPowerUpBar has at
    /// least one affected token; otherwise, and for any other type, the icon just slides back.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!Draging)
            return;

        Draging = false;
        LevelPowerUpBar.instance.ActivePowerUp = null;

        switch (PowerUp)
        {
            case LevelPowerUps.Sword:

                if (LevelPowerUpBar.instance.TokensAfetados.Count<=0)
                    break;

                StartCoroutine(UseSword());
                return;
            case LevelPowerUps.Staff:

                if (LevelPowerUpBar.instance.TokensAfetados.Count <= 0)
                    break;

                StartCoroutine(UseStaff());
                return;
            case LevelPowerUps.Mace:

                if (LevelPowerUpBar.instance.TokensAfetados.Count <= 0)
                    break;

                StartCoroutine(UseMace());
                return;
        }

        this.BackToStartPosition();
    }

    /// <summary>
    /// Spends the whole charge, then fires one pooled StaffMagic projectile at each target, last
    /// target first.
    /// </summary>
    IEnumerator UseStaff()
    {

         this.PowerUpSave.Tokens = 0;


        // Targets are the bar's affected tokens plus the hovered and focused tokens, each added
        // once.
        List<Token> tks = new List<Token>();
        tks.AddRange(LevelPowerUpBar.instance.TokensAfetados);

        if (Board.board.TokenMouseOver != null)
        {
            if (!tks.Contains(Board.board.TokenMouseOver))
                tks.Add(Board.board.TokenMouseOver);
        }

        if (Board.board.TokenEmFoco != null)
        {
            if (!tks.Contains(Board.board.TokenEmFoco))
                tks.Add(Board.board.TokenEmFoco);
        }

        // Targets are blocked before the effect starts; this coroutine never unblocks them itself.
        foreach (Token t in tks)
        {
            t.Blocked = true;
        }

        this.ItemSprite.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.InOutCubic);



        yield return new WaitForSeconds(0.1f);

        int i = tks.Count -1;

        MasterAudio.PlaySound("sfx_staff");
        while (i >= 0)
        {

            Token t = tks[i];

            // Each projectile spawns from the "BoardItems" pool at an offset of the icon position
            // computed by Utils.Translate.
            StaffMagic mg = PoolManager.Pools["BoardItems"].Spawn("StaffMagic", Utils.Translate(this.ItemSprite.transform.position, 15, 40,0), Quaternion.identity).GetComponent<StaffMagic>();
            mg.Play(t);
             

            i--;
        }


        // The icon returns right after launching, without waiting for the projectiles.
        this.BackToStartPosition();//Ja pode mover

        yield return new WaitForSeconds(1);
         
    }

    /// <summary>
    /// Spends the charge, blocks all targets, then after 0.3 s unblocks and kills each one with
    /// KillMatch, last target first.
    /// </summary>
    IEnumerator UseSword()
    {

        this.PowerUpSave.Tokens = 0;


        List<Token> tks = new List<Token>();
        tks.AddRange(LevelPowerUpBar.instance.TokensAfetados);

        if (Board.board.TokenMouseOver != null)
        {
            if (!tks.Contains(Board.board.TokenMouseOver))
                tks.Add(Board.board.TokenMouseOver);
        }

        if (Board.board.TokenEmFoco != null)
        {
            if (!tks.Contains(Board.board.TokenEmFoco))
                tks.Add(Board.board.TokenEmFoco);
        }

        foreach (Token t in tks)
        {
            t.Blocked = true;
        }

        ScoreEffect.Spawn(30.0f, new Vector3(0.0f, 100f, 0.0f), 1f, 1f);

        yield return new WaitForSeconds(0.3f);


        int i = tks.Count - 1;
        MasterAudio.PlaySound("sfx_sword");
        while (i >= 0)
        {

            Token t = tks[i];
            // Unblocked just before KillMatch.
            t.Blocked = false;

            ScoreEffect.Spawn(30.0f, t.transform.position, 1f, 1f);
            t.KillMatch();

            MasterAudio.PlaySound("sfx-token-match");
            

            i--;
        }

        this.BackToStartPosition();//Ja pode mover

        yield return new WaitForSeconds(1);



    }


    /// <summary>
    /// Moves the icon onto each target in list order, hits it, and brings the icon home between
    /// hits; the targets are handled one by one across frames.
    /// </summary>
    IEnumerator UseMace()
    {
        this.PowerUpSave.Tokens = 0;


        List<Token> tks = new List<Token>();
        tks.AddRange(LevelPowerUpBar.instance.TokensAfetados);

        if (Board.board.TokenMouseOver != null)
        {
            if (!tks.Contains(Board.board.TokenMouseOver))
                tks.Add(Board.board.TokenMouseOver);
        }

        if (Board.board.TokenEmFoco != null)
        {
            if (!tks.Contains(Board.board.TokenEmFoco))
                tks.Add(Board.board.TokenEmFoco);
        }

        MasterAudio.PlaySound("sfx_mace");


        foreach (Token t in tks)
        {
            //Posição de destino
            Vector3 pos = new Vector3(t.transform.position.x, t.transform.position.y + 20, t.transform.position.z);

            ItemSprite.transform.position = pos;
            t.Blocked = true;
            // Parented to the token with zero anchored position so the icon sits on the token
            // during the 0.35 s swing.
            ItemSprite.transform.SetParent(t.transform);
            ItemSprite.rectTransform.anchoredPosition3D = Vector3.zero;

            ItemSprite.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.35f).SetEase(Ease.InBack);

            yield return new WaitForSeconds(0.35f);

             
            // Stops the token's tweens and resets its scale and rotation before the break check.
            t.DOKill(false);
            t.transform.localScale = Vector3.one;
            t.transform.rotation = Quaternion.identity;

            
            // A token only dies when QuebraSeTiverAlgo on its AnexadoEm returns false; otherwise
            // it stays blocked.
            if (!t.AnexadoEm.QuebraSeTiverAlgo(t, false, false,true))
            {
                t.Blocked = false;
                t.Mata(1f, true);
            }


            // Icon is restored to OldCanvas with an identity local transform before the next
            // target.
            ItemSprite.transform.SetParent(OldCanvas);
            ItemSprite.transform.SetAsLastSibling();
            ItemSprite.transform.localPosition = Vector3.zero;
            ItemSprite.transform.localRotation = Quaternion.identity;
            ItemSprite.transform.localScale = Vector3.one;
             
            
            yield return new WaitForSeconds(0.05f);

        }


        this.BackToStartPosition();

        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// SetParent keeps world position, so the icon stays where it was dropped and then slides to
    /// startPosition over 0.5 s; only on completion is the upgrade button brought to the front and
    /// UsingPowerUp cleared.
    /// </summary>
    private void BackToStartPosition()
    {
        ItemSpriteRect.SetParent(OldCanvas);
        ItemSpriteRect.DOAnchorPos(startPosition, 0.5f).SetEase(Ease.InOutSine).OnComplete(() => {
            btUpgrade.GetComponent<RectTransform>().SetAsLastSibling();
            this.UsingPowerUp = false;
        });
    }

    /// <summary>
    /// Spends the charge and defers the actual shuffle to FixedUpdate; the short UI block covers
    /// the frames until Update starts blocking each frame.
    /// </summary>
    public void FazShuffle()
    {
        this.PowerUpSave.Tokens = 0;
        this.FazShuffleQuandoTiverTudoParado = true;

        Main.main.SetBlockedUITickCount(0.1f);

    }

    /// <summary>
    /// Hands this slot to the upgrade form, closing the help form first so both are not open.
    /// </summary>
    public void Upgrade()
    {
        if (LevelInterface.instance.formHelp.gameObject.activeSelf)
        {
            LevelInterface.instance.formHelp.CloseHelp();
        }

        LevelInterface.instance.formUpgradePowerUp.Show(this);
    }

    /// <summary>
    /// Static because the help panel is shared by all slots in LevelPowerUpBar; its tweens are
    /// killed so an ongoing fade-in cannot keep running on the hidden panel.
    /// </summary>
    private static void HideHelp()
    {
        if (LevelPowerUpBar.instance.Help.gameObject.activeSelf)
        {
            LevelPowerUpBar.instance.Help.DOKill(false);
            LevelPowerUpBar.instance.Help.gameObject.SetActive(false);
        }
    }
    

    /// <summary>
    /// Ignored while dragging. An uncharged slot fades in its percentage label; a charged one shows
    /// the shared help panel 75 units below itself with usage text.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!this.Draging)
        {

            if (!ReadyForUse)
            {
                this.labelFillValue.color = new Color(labelFillValue.color.r, labelFillValue.color.g, labelFillValue.color.b, 0);
                labelFillValue.gameObject.SetActive(true);
                labelFillValue.DOFade(1, 0.5f);
            }
            else
            {
                if (!LevelPowerUpBar.instance.Help.gameObject.activeSelf && ReadyForUse)
                {
                    LevelPowerUpBar.instance.Help.gameObject.SetActive(true);

                    LevelPowerUpBar.instance.Help.alpha = 0;
                    LevelPowerUpBar.instance.Help.transform.position = new Vector3(this.transform.position.x, this.transform.position.y - 75, -1);

                    DOTween.To(() => LevelPowerUpBar.instance.Help.alpha, x => LevelPowerUpBar.instance.Help.alpha = x, 0.95f, 0.3f);

                    switch (PowerUp)
                    {
                        case LevelPowerUps.Sword:
                        case LevelPowerUps.Staff:

                            // Term keys have a "[touch]" variant chosen on touch-capable devices.
                            LevelPowerUpBar.instance.HelpDescription.text = LocalizationManager.GetTermTranslation(Input.touchSupported ? "clickandrag[touch]" : "clickandrag");

                            break;

                        case LevelPowerUps.Mace:
                            LevelPowerUpBar.instance.HelpDescription.text = LocalizationManager.GetTermTranslation(Input.touchSupported ? "clickanddragobstacle[touch]" : "clickanddragobstacle");
                            
                            break;

                        case LevelPowerUps.Hammer:
                            LevelPowerUpBar.instance.HelpDescription.text = LocalizationManager.GetTermTranslation(Input.touchSupported ? "clicktoshuffe[touch]" : "clicktoshuffe");
                             
                            break;
                    }
                }


            }
             
        }

    }

    /// <summary>
    /// Fades the label out and disables it when done, and hides help whatever state the slot is in.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        labelFillValue.DOFade(0, 0.5f).OnComplete(() => { labelFillValue.gameObject.SetActive(false); });

        HideHelp();
    }
}
