/*
 * Turns the board into JSON level files and back. BoardSaveLoad snapshots the board's info,
 * configuration, objectives and every visible tab as a BoardTabSave, then writes UTF-8 JSON under
 * the save folder's levels directory. Loading reads either that folder or a bundled Resources text
 * asset. It replaces the shared board's settings, rebuilds the tab grid from the pool and lets
 * each BoardTabSave reapply its cell. ButtonSaveLoad links editor buttons, whose names are level
 * numbers, to these calls.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using PathologicalGames;

/// <summary>
/// Serialized record of one board cell; Coluna and Linha index the grid and must fall inside the
/// loaded TotalColunas by TotalLinhas.
/// </summary>
public class BoardTabSave
{
	public string PresoPattern = string.Empty;
	public int Coluna;
	public bool EmptyAtStart;
	public int Linha;
	public bool NoSpawn;
	public string Token = string.Empty;
	public TipoToken TipoToken;
	public int IDToken = 0;
	public int TokenSpecial = 0;
	public int TokenSpecial2 = 0;

	public BoardTabSave()
	{
		
	}

	public BoardTabSave(BoardTab _tab)
	{
		Linha = _tab.Linha;
		Coluna = _tab.Coluna;
		NoSpawn = _tab.NoSpawn;
		EmptyAtStart = _tab.Emptyatstart;
		TokenSpecial = _tab.TokenSpecial;
		TokenSpecial2 = _tab.TokenSpecial2;

		if (_tab.Token)
		{
			TipoToken = _tab.Token.Info.TipoToken;
			
			if (_tab.Token.Info.TipoToken == TipoToken.Token)
			{
				// Token names are read as "token" plus a number, so "token3" gives IDToken 3; any
				// other form makes int.Parse throw.
				if (_tab.Token.tokenname != string.Empty)
					IDToken = int.Parse(_tab.Token.tokenname.Replace("token",string.Empty));
			}

			if (TipoToken == TipoToken.Token)
			{
				Token = _tab.Token.tokenSprite.CurrentSprite.name;
			}

			PresoPattern = _tab.Token.PresoPattern;
		}
	}

	public void Load(BoardTab _tab)
	{
		_tab.Linha = Linha;
		_tab.Coluna = Coluna;
		_tab.NoSpawn = NoSpawn;
		_tab.Emptyatstart = EmptyAtStart;
		_tab.TokenSpecial = TokenSpecial;
		_tab.TokenSpecial2 = TokenSpecial2;
	
		// Outside the editor, a special reward already collected is dropped, using the key
		// level_column_row, for example "5_2_3". The tab already received the old value above, but
		// Init is handed this save with zero.
		if (!Board.board.EditorMode && TokenSpecial > 0)
		{
			if (Main.main.player.SaveData.GoldCollected.Contains(Main.main.player.SaveData.Level + "_" + Coluna + "_" + Linha))
			{
				TokenSpecial = 0;
			}		
		}
			
		_tab.Init(Board.board,this);
		Board.board.CreateBorders();
	}
}

public class BoardSaveLoad
{
	public List<BoardTabSave> BoardTabs;
	public BoardInfo Info;
	public BoardObjectives Objetives;
	public BoardConfiguration Configuration;

	public BoardSaveLoad()
	{

	}

	/// <summary>
	/// Hidden tabs are not saved, so on load they keep the default state of the fresh grid.
	/// </summary>
	public BoardSaveLoad(Board _board)
	{
		Info = _board.Info;
		Configuration = _board.Configuration;
		Objetives = _board.Objectives;
		BoardTabs = new List<BoardTabSave>();

		foreach (BoardTab _tab in _board.Tabs)
		{
			if (_tab.Visible == true)
				BoardTabs.Add(new BoardTabSave(_tab));
		}	
	}

	public void Save()
	{
		string paths = Path.Combine(Main.main.MainConfig.SaveFolder,"levels/");
		// Level numbers are zero-padded to three digits: 7 becomes 007.txt, 42 becomes 042.txt and
		// 123 stays 123.txt.
		string path = paths + ( Info.Level < 10 ? "00" : Info.Level < 100 ? "0" : string.Empty ) + Info.Level + ".txt";

		string _json = JsonConvert.SerializeObject(this);
		byte[] saveBytes = Encoding.UTF8.GetBytes(_json);
		Directory.CreateDirectory(paths);
		File.WriteAllBytes(path, saveBytes);
	}

	/// <summary>
	/// Reads only a level's objectives, leaving the board untouched; returns null when the external
	/// file or the bundled asset is absent.
	/// </summary>
	public static BoardObjectives LoadObjectives(int _level)
	{
		byte[] jsonBytes;
		string path = string.Empty;
		
		if (Main.main.MainConfig.ExternalLevels)
		{
			string paths = Path.Combine(Main.main.MainConfig.SaveFolder,"levels/");
			path = paths + ( _level < 10 ? "00" : _level < 100 ? "0" : string.Empty ) + _level + ".txt";
			
			if (!File.Exists(path))
				return null;
			
			jsonBytes = File.ReadAllBytes(path);
		}
		else
		{
			// Bundled levels sit in a Levels folder under Resources and are loaded without the
			// .txt extension.
			path = "Levels/" + ( _level < 10 ? "00" : _level < 100 ? "0" : string.Empty ) + _level;
			TextAsset loadLevel = Resources.Load(path,typeof(TextAsset)) as TextAsset;
			
			jsonBytes = loadLevel ? loadLevel.bytes : null;
		}
		
		if (jsonBytes != null)
		{
			string jsonString = Encoding.UTF8.GetString(jsonBytes,0,jsonBytes.Length);
			
			BoardSaveLoad _loader = JsonConvert.DeserializeObject<BoardSaveLoad>(jsonString);
			
			return _loader.Objetives;
		}
		
		return null;
	}

	public static bool Load(int _level)
	{
		byte[] jsonBytes;
		string path = string.Empty;

		// The level is recorded before the file is found, so it changes even when Load returns
		// false; the gold-collected keys built while tabs load use it.
		Main.main.player.SaveData.Level = _level;

		if (Main.main.MainConfig.ExternalLevels)
		{
			string paths = Path.Combine(Main.main.MainConfig.SaveFolder,"levels/");
			path = paths + ( _level < 10 ? "00" : _level < 100 ? "0" : string.Empty ) + _level + ".txt";

			if (!File.Exists(path))
				return false;

			jsonBytes = File.ReadAllBytes(path);
		}
		else
		{
			path = "Levels/" + ( _level < 10 ? "00" : _level < 100 ? "0" : string.Empty ) + _level;
			TextAsset loadLevel = Resources.Load(path,typeof(TextAsset)) as TextAsset;

			jsonBytes = loadLevel ? loadLevel.bytes : null;
		}

		if (jsonBytes != null)
		{
			string jsonString = Encoding.UTF8.GetString(jsonBytes,0,jsonBytes.Length);

			BoardSaveLoad _loader = JsonConvert.DeserializeObject<BoardSaveLoad>(jsonString);

			Board.board.Info = _loader.Info;
			Board.board.Configuration = _loader.Configuration;
			Board.board.Objectives = _loader.Objetives;

			// Tab size is forced to 60 by 60, whatever the file holds.
			Board.board.Info.TabWidth = 60;
			Board.board.Info.TabHeight = 60;

			// Runs after Info is assigned, because the grid is sized from it; in editor mode the
			// token palette is refreshed afterwards.
			_loader.FinishLoading();

			if (Board.board.EditorMode)
			{
				if (Board.board.Editor)
				{
					Board.board.Editor.LoadAvailableTokens();
				}
			}

			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Returns the old tabs and their tokens to the BoardItems pool and spawns a full grid of
	/// default tabs. It then overlays the saved cells, each of which also rebuilds borders, and
	/// finally loads the background.
	/// </summary>
	public void FinishLoading()
	{
		if (Board.board.Tabs != null)
		{
			foreach (BoardTab _tab in Board.board.Tabs)
			{
				if (_tab.Token)
				{
					PoolManager.Pools["BoardItems"].Despawn(_tab.Token.transform);
				}
				
				PoolManager.Pools["BoardItems"].Despawn(_tab.transform);
			}
			
			Board.board.Tabs = null;
		}
		
		Board.board.Tabs = new BoardTab[Info.TotalColunas,Info.TotalLinhas];
		
		for (int i = 0; i <= Info.TotalColunas - 1; i++)
		{
			for (int j = 0; j <= Info.TotalLinhas - 1; j++)
			{
				BoardTab _tab = PoolManager.Pools["BoardItems"].Spawn("Tab").GetComponent<BoardTab>();
				_tab.transform.parent = Board.board.transform;
				_tab.Init(Board.board,i,j);
				
				Board.board.Tabs[i,j] = _tab;
			}
		}
		
		foreach (BoardTabSave bts in BoardTabs)
		{
			BoardTab _tab = Board.board.Tabs[bts.Coluna,bts.Linha];
			bts.Load(_tab);
		}
		
		Board.board.LoadBackground();
	}
}

public class ButtonSaveLoad : MonoBehaviour
{
	/// <summary>
	/// The button name is parsed as the level number; the top modal dialog closes whether or not
	/// the load succeeded.
	/// </summary>
	public void LoadLevel(tk2dUIItem sender)
	{
		BoardSaveLoad.Load(int.Parse(sender.name));

		if (Utils.ModalDialogs.Count > 0)
		{
			Utils.CloseDialog(Utils.ModalDialogs[Utils.ModalDialogs.Count-1], 0f);
		}
	}

	public void SaveOk(tk2dUIItem _button)
	{
		if (Utils.ModalDialogs.Count > 0)
		{
			Utils.CloseDialog(Utils.ModalDialogs[Utils.ModalDialogs.Count-1], 0f);
		}

		if (_button)
		{
			// With no button, the board's current level number stays the save slot.
			Board.board.Info.Level = int.Parse(_button.name);
		}

		BoardEditor.instance.SaveOk ();
	}
}
