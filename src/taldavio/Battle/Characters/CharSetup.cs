using System.Collections.Generic;
using taldavio.Battle.Characters.BattleTeams;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;

namespace taldavio.Battle.Characters
{
	/// <summary>
	/// Puts imported characters into the battle: onto their team in the character manager and onto
	/// a tile of the map.
	/// </summary>
	public class CharSetup
	{
		private readonly CharacterManager charManager;

		public CharSetup(CharacterManager charManager)
		{
			this.charManager = charManager;
		}

		/// <summary>
		/// Enters the character's team in the battle, the first time one of its members comes, and
		/// the character into it. A member of a team object other than the one in battle for its id
		/// joins the one in battle.
		/// </summary>
		public void setupTeam(Character c)
		{
			int teamID = c.team.getTeamID();
			ITeam inBattle;
			if (!charManager.teamsInBattle.TryGetValue(teamID, out inBattle))
			{
				charManager.teamsInBattle.Add(teamID, c.team);
				inBattle = c.team;
			}
			Team team = (Team)inBattle;
			if (!team.chars.Contains(c))
			{
				team.addCharToTeam(c);
			}
		}

		/// <summary>
		/// The character keeps the tile it was given when that tile is on the map and free;
		/// otherwise it takes one of its team's free starting tiles, one matching its preferred
		/// row (front or back) when there is one. Either way the tile leaves the free starting
		/// tiles.
		/// </summary>
		public void placeCharOnStartingTile(Character c)
		{
			ICollection<BattleTile> starting = BattleHelper.mapManager.getRemainingStartingTiles(c.team.getTeamID());
			BattleTile own = c.currentTile == null ? null : BattleHelper.mapManager.getTile(c.currentTile);
			if (own != null && (!own.isCharOnTile() || own.charOnTile == c))
			{
				if (starting != null)
				{
					starting.Remove(own);
				}
				return;
			}
			if (starting == null || starting.Count == 0)
			{
				return;
			}
			BattleTile chosen = null;
			foreach (BattleTile bt in starting)
			{
				if (bt.isCharOnTile())
				{
					continue;
				}
				if (chosen == null)
				{
					chosen = bt;
				}
				if (bt.startCharPreference == c.startingPositionPreference)
				{
					chosen = bt;
					break;
				}
			}
			if (chosen == null)
			{
				return;
			}
			putCharOnSpecificTile(c, chosen);
		}

		public void putCharOnSpecificTile(Character c, BattleTile bt)
		{
			c.currentTile = bt.id;
			ICollection<BattleTile> starting = BattleHelper.mapManager.getRemainingStartingTiles(bt.startingTeam);
			if (starting != null)
			{
				starting.Remove(bt);
			}
		}
	}
}
