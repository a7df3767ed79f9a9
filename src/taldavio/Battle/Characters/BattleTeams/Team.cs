/*
 * Models battle teams. A Team holds its members in insertion order and a controller whose type
 * decides whether the team is CPU-driven. Moving a character between teams goes through
 * addCharToTeam, which unlinks it from its old team before appending it here. StartingTeams is a
 * lazily created single instance holding three preset teams keyed 0, 1 and 2. Its reset builds
 * fresh Team objects, replacing the old ones.
 */
using System;
using taldavio.Battle.Characters;
using taldavio.Battle.Interfaces;
using DeenGames.Utils.AStarPathFinder;
using System.Collections.Generic;
using UnityEngine;

namespace taldavio.Battle.Characters.BattleTeams
{
	public class Team:ITeam
	{
		public int teamID;
		public TeamController controller;
		public string teamname;
		/// <summary>
		/// The constructor does not set allies or enemies, so getEnemies returns null unless other
		/// code assigns the set.
		/// </summary>
		public HashSet<ITeam> allies;
		public HashSet<ITeam> enemies;
		public LinkedList<ICharacter> chars;
		public bool isDoneTurn;
	
		public Team(int teamID, string teamname, TeamController controller)
		{
			chars = new LinkedList<ICharacter>();
			this.teamID = teamID;
			this.controller = controller;
			this.teamname = teamname;
		}
		
		public int getTeamID()
		{
			return teamID;
		}
		
		/// <summary>
		/// Removes c from its current team first so it sits in only one list, then appends it.
		/// Re-adding a member of this same team moves it to the end. c.team must not be null here.
		/// </summary>
		public void addCharToTeam(Character c)
		{
			c.team.removeCharFromTeam(c);
			c.team = this;
			chars.AddLast(c);
		}
		
		/// <summary>
		/// Characters not in the list are ignored, and LinkedList.Remove drops only the first
		/// matching node.
		/// </summary>
		public void removeCharFromTeam(ICharacter charToRemove)
		{
			Character c = charToRemove as Character;
			if(chars.Contains(c))
			{
				chars.Remove(c);
			}
		}
		
		public void turnOffAllProjectors()
		{
			foreach(Character c in chars)
			{
				c.pm.disableProjector();
			}
		}
		
		public LinkedList<ICharacter> getChars()
		{
			return chars;
		}
		
		public HashSet<ITeam> getEnemies()
		{
			return enemies;
		}
		
		public bool isTeamDone()
		{
			return isDoneTurn;
		}
		
		public void setTeamDone()
		{
			isDoneTurn = true;
		}
		
		public string getTeamName()
		{
			return teamname;
		}
		
		/// <summary>
		/// Only the local CPU type counts; local and remote players both return false.
		/// </summary>
		public bool isCPU()

		{
			if(controller.controlType == TeamController.CONTROLLER_TYPE_LOCAL_CPU)
				return true;
			return false;
		}
	}
	
	public class TeamController
	{
		public const int CONTROLLER_TYPE_LOCAL_PLAYER = 0;
		public const int CONTROLLER_TYPE_LOCAL_CPU = 1;
		public const int CONTROLLER_TYPE_REMOTE_PLAYER = 2;
		
		public int controlType;
		public int controllerID;
		public string name = "Player";
		
		public TeamController(int controllerID, string name, int controlType)
		{
			this.controllerID = controllerID;
			this.name = name;
			this.controlType = controlType;
		}
	}
	
	public class StartingTeams
	{
		
		/// <summary>
		/// Built on the first read of Instance and then shared by every caller.
		/// </summary>
		private static StartingTeams instance;
	    
		private Dictionary<int,Team> teams;

	    private StartingTeams() 
		{
			init ();
		}
		
		/// <summary>
		/// Called again by reset, which replaces the dictionary with new Team objects, so members
		/// added to the previous teams are no longer reachable through getTeam.
		/// </summary>
		private void init()
		{
			teams = new Dictionary<int, Team> ();
			teams.Add (0, new Team(0,"Player", new TeamController(0, "Player", TeamController.CONTROLLER_TYPE_LOCAL_PLAYER)));
			teams.Add (1, new Team(1,"CPU", new TeamController (1, "CPU", TeamController.CONTROLLER_TYPE_LOCAL_CPU)));
			// Team 2 reuses controller ID 1 and the name CPU, but it gets its own TeamController
			// object.
			teams.Add (2, new Team(2,"CPU2", new TeamController (1, "CPU", TeamController.CONTROLLER_TYPE_LOCAL_CPU)));
		}
		
		public static StartingTeams Instance 
		{ 
			get
			{
				if (instance == null)
				{ 
					instance = new StartingTeams(); 
				} 
				return instance; 
			} 
		}
		
		public void reset()
		{
			init ();
		}
		
		/// <summary>
		/// An ID other than 0, 1 or 2 yields null rather than an exception, because TryGetValue
		/// leaves t at its default.
		/// </summary>
		public Team getTeam(int teamID)
		{
			Team t;
			teams.TryGetValue (teamID, out t);
			return t;
		}
	}
	
	
}
