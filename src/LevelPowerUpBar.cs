/*
 * Works out which board tokens the active level power-up, or the arrow, would hit, for the token
 * under the mouse. Update runs each frame: it reads the hovered token and the power-up state from
 * Board.board. It rebuilds TokensAfetados only when the hovered token changes, and the list
 * follows a targeting rule for each power-up type and level. Other code can reach the single live
 * bar through the static instance, which Awake sets. GetPowerUp looks up a configured power-up by
 * its type.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class LevelPowerUpBar : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so other scripts must not read it before this component has awoken.
    /// </summary>
    public static LevelPowerUpBar instance;

    /// <summary>
    /// The power-up now selected, or null. Update uses it both as a flag and to pick the targeting
    /// rule and level.
    /// </summary>
    public LevelPowerUp             ActivePowerUp;
    public Token                    TokenEmFoco;
    public CanvasGroup              Help;
    public TMPro.TextMeshProUGUI    HelpDescription;

    /// <summary>
    /// Preview of the tokens the current action would hit, rebuilt whenever the hovered token
    /// changes. Order matters only where entries are inserted at the front.
    /// </summary>
    public List < Token >           TokensAfetados = new List < Token > ( );
    public List < LevelPowerUp >    LevelPowerUpList = new List < LevelPowerUp > ( );

    public int                      LastTokensUsed;

    private void Awake ( ) {
        instance = this;
    }

    private void Start ( ) {
    }

    private void Update ( ) {

        // With neither a power-up nor the arrow in use, nothing is previewed, so the focus and the
        // list are both reset every frame.
        if ( !ActivePowerUp && !Board.board.UsingArrow ) {
            TokensAfetados.Clear ( );
            TokenEmFoco = null;
        }

        // Cheat key: unlocks every power-up and steps its level through 1→2→3→1, so a power-up at
        // level 3 goes back to 1.
        if ( Main.main.MainConfig.CheatMode && Input.GetKeyDown ( KeyCode.U ) ) {
            foreach ( LevelPowerUp powerUp in LevelPowerUpList ) {
                powerUp.PowerUpSave.Unlocked = true;
                powerUp.PowerUpSave.Level++;
                if ( powerUp.PowerUpSave.Level > 3 ) {
                    powerUp.PowerUpSave.Level = 1;
                }
                powerUp.gameObject.SetActive ( true );
                powerUp.ControlLevelUnlock ( );
            }
        }

        // A non-empty list with no focus token is stale, so it is cleared.
        if ( TokenEmFoco == null && TokensAfetados.Count > 0 ) {
            TokensAfetados.Clear ( );
        }

        // Skips the rebuild while the hovered token is unchanged, so the Staff's random pick stays
        // the same while the mouse rests. It also returns when both are null.
        if ( Board.board.TokenMouseOver == TokenEmFoco ) {
            return;
        }

        if ( !(ActivePowerUp != null || Board.board.UsingArrow) ) {
            return;
        }

        // The hovered token has changed and an action is armed, so the old preview is dropped
        // before a new focus is set.
        TokensAfetados.Clear ( );

        TokenEmFoco = Board.board.TokenMouseOver;
        if ( TokenEmFoco == null ) {
            return;
        }

        // The arrow hits every token in the hovered row and in row Linha - 1. Columns run from 1
        // to TotalColunas, and empty cells are skipped.
        if ( Board.board.UsingArrow ) {
            for ( int i = 1; i <= Board.board.Info.TotalColunas; i++ ) {
                if ( Board.board.BoardTabinColunaLinha ( i, TokenEmFoco.AnexadoEm.Linha ) != null ) {
                    if ( Board.board.BoardTabinColunaLinha ( i, TokenEmFoco.AnexadoEm.Linha ).Token != null ) {
                        TokensAfetados.Add ( Board.board.BoardTabinColunaLinha ( i, TokenEmFoco.AnexadoEm.Linha ).Token );
                    }
                }
            }

            for ( int i = 1; i <= Board.board.Info.TotalColunas; i++ ) {
                if ( Board.board.BoardTabinColunaLinha ( i, TokenEmFoco.AnexadoEm.Linha - 1 ) != null ) {
                    if ( Board.board.BoardTabinColunaLinha ( i, TokenEmFoco.AnexadoEm.Linha - 1 ).Token != null ) {
                        TokensAfetados.Add ( Board.board.BoardTabinColunaLinha ( i, TokenEmFoco.AnexadoEm.Linha - 1 ).Token );
                    }
                }
            }
        }
        else {
            switch ( ActivePowerUp.PowerUp ) {
                case LevelPowerUps.Sword:
                    // The Sword only works on a plain Token with an empty PresoPattern. Each
                    // neighbour it adds must pass the same test.
                    if ( TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == string.Empty ) {
                        TokensAfetados.Add ( TokenEmFoco );
                        // Level 2 adds the tokens in the columns to the left and right, in the
                        // same row.
                        if ( ActivePowerUp.PowerUpSave.Level >= 2 ) {
                            Token item = Board.board.BoardTokenInColunaLinha ( TokenEmFoco.AnexadoEm.Coluna - 1, TokenEmFoco.AnexadoEm.Linha );
                            if ( item != null && item.Info.TipoToken == TipoToken.Token && item.PresoPattern == string.Empty ) {
                                TokensAfetados.Add ( item );
                            }
                            item = Board.board.BoardTokenInColunaLinha ( TokenEmFoco.AnexadoEm.Coluna + 1, TokenEmFoco.AnexadoEm.Linha );
                            if ( item != null && item.Info.TipoToken == TipoToken.Token && item.PresoPattern == string.Empty ) {
                                TokensAfetados.Add ( item );
                            }
                        }
                        // Level 3 also adds row Linha - 1, inserted at the front, and row Linha +
                        // 1, appended at the end.
                        if ( ActivePowerUp.PowerUpSave.Level >= 3 ) {
                            Token item = Board.board.BoardTokenInColunaLinha ( TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha - 1 );
                            if ( item != null && item.Info.TipoToken == TipoToken.Token && item.PresoPattern == string.Empty ) {
                                TokensAfetados.Insert ( 0, item );
                            }
                            item = Board.board.BoardTokenInColunaLinha ( TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha + 1 );
                            if ( item != null && item.Info.TipoToken == TipoToken.Token && item.PresoPattern == string.Empty ) {
                                TokensAfetados.Add ( item );
                            }
                        }
                    }
                    break;
                case LevelPowerUps.Staff:
                    if ( TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == string.Empty ) {
                        // The Staff collects every free plain token on the board that shares the
                        // focus token's TokenID.
                        foreach ( Token tk in Board.board.TokenList ) {
                            if ( tk != null && tk.TokenID == TokenEmFoco.TokenID ) {
                                if ( tk.Info.TipoToken == TipoToken.Token && tk.PresoPattern == string.Empty ) {
                                    TokensAfetados.Add ( tk );
                                }
                            }
                        }
                        // The seed is the whole number of seconds since startup, so the shuffle
                        // only changes from one second to the next.
                        Utils.Shuffle ( TokensAfetados, new Random( ( int )Time.time ) );
                        // Level 1 drops the first half after the shuffle: with 7 matches, 3 go and
                        // 4 stay. Level 2 drops 30% rounded down: with 10 matches, 3 go. Level 3
                        // keeps them all.
                        if ( ActivePowerUp.PowerUpSave.Level == 1 ) {
                            TokensAfetados.RemoveRange ( 0, TokensAfetados.Count / 2 );
                        }
                        else if ( ActivePowerUp.PowerUpSave.Level == 2 ) {
                            TokensAfetados.RemoveRange ( 0, ( int ) ( TokensAfetados.Count * 0.3f ) );
                        }
                        
                        // The shuffle and the trim may have removed the focus token, so it is
                        // added back to make sure the hovered token is always hit.
                        if ( !TokensAfetados.Contains ( TokenEmFoco ) ) {
                            TokensAfetados.Add ( TokenEmFoco );
                        }
                    }
                    break;
                case LevelPowerUps.Mace:
                    // The Mace does the reverse of the Sword. It ignores free plain tokens and
                    // chests, and targets only the tokens that fail the Sword's test.
                    if ( TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == string.Empty ) {
                        return;
                    }
                    if ( TokenEmFoco.Info.TipoToken == TipoToken.Chest ) {
                        return;
                    }

                    TokensAfetados.Add ( TokenEmFoco );
                    // Levels 2 and 3 add neighbours the same way the Sword does, but with the
                    // Mace's filter.
                    if ( ActivePowerUp.PowerUpSave.Level >= 2 ) {
                        Token item = Board.board.BoardTokenInColunaLinha ( TokenEmFoco.AnexadoEm.Coluna - 1, TokenEmFoco.AnexadoEm.Linha );
                        if ( item != null && item.Info.TipoToken != TipoToken.Chest ) {
                            if ( item.Info.TipoToken != TipoToken.Token || item.PresoPattern != string.Empty ) {
                                TokensAfetados.Add ( item );
                            }
                        }
                        item = Board.board.BoardTokenInColunaLinha ( TokenEmFoco.AnexadoEm.Coluna + 1, TokenEmFoco.AnexadoEm.Linha );
                        if ( item != null && item.Info.TipoToken != TipoToken.Chest ) {
                            if ( item.Info.TipoToken != TipoToken.Token || item.PresoPattern != string.Empty ) {
                                TokensAfetados.Add ( item );
                            }
                        }
                    }
                    if ( ActivePowerUp.PowerUpSave.Level >= 3 ) {
                        Token item = Board.board.BoardTokenInColunaLinha ( TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha - 1 );
                        if ( item != null && item.Info.TipoToken != TipoToken.Chest ) {
                            if ( item.Info.TipoToken != TipoToken.Token || item.PresoPattern != string.Empty ) {
                                TokensAfetados.Insert ( 0, item );
                            }
                        }
                        item = Board.board.BoardTokenInColunaLinha ( TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha + 1 );
                        if ( item != null && item.Info.TipoToken != TipoToken.Chest ) {
                            if ( item.Info.TipoToken != TipoToken.Token || item.PresoPattern != string.Empty ) {
                                TokensAfetados.Add ( item );
                            }
                        }    
                    }
                    break;
                // The Hammer builds no preview, so its list stays empty.
                case LevelPowerUps.Hammer:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// A linear search that returns the first entry whose type matches, or null when none does.
    /// </summary>
    public LevelPowerUp GetPowerUp ( LevelPowerUps powerup ) {
        foreach ( LevelPowerUp powerupItem in LevelPowerUpList ) {
            if ( powerupItem.PowerUp == powerup ) {
                return powerupItem;
            }
        }

        return null;
    }

}
