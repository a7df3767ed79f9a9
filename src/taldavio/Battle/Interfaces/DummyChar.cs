/*
 * Stands in for a battle character before a full one can be built. The constructor stores the
 * given data in public fields. The ICharacter methods either return those fields, return fixed
 * defaults such as null, false, true or zero, or do nothing.
 */
using System;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using taldavio.Battle.Maps;
using taldavio.Skills;
using taldavio.Battle.Tile;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Characters.BattleTeams;
using taldavio.Local;

namespace taldavio.Battle.Interfaces
{
	//use for creating a char before we have enough information to create a full char
	public class DummyChar : ICharacter
	{
		public int id;
		public int power;
		public int classID;
		public string name;
		public TileID tileID;
		public int teamID;
		public int rank;
		public bool agressiveCPU;
		public int externalDataID;
		/// <summary>
		/// getLevel and getAttributes read from this.
		/// </summary>
		public taldavio.Battle.Characters.CharAttributes attribs;
		public List<Skill> skills;
        public string avatarName;
        public string className;
        public int overall;
        public string missText;
        public int limitBreak;
        public HashSet<Skill> passiveSkills;
        public Skill attackSkill;
        public Skill critSkill;
        public DummyTeam team; 

		/// <summary>
		/// Stores every argument except properties and weaknesses, and builds a DummyTeam for
		/// teamID named "test", which getTeam returns.
		/// </summary>
		public DummyChar(int id,
                        string name,
                        TileID tileID,
                        int teamID, 
                        int externalDataID,
                        taldavio.Battle.Characters.CharAttributes attribs,
                        List<Skill> skills,
                        string avatarName,
		                string className,
		                int overall,
		                string missText,
		                int limitBreak,
		                HashSet<Skill> passiveSkills,
		                Skill attackSkill,
		                Skill critSkill,
                        List<int> properties,
                        Dictionary<int,int> weaknesses,
                        int power,
						int rank,
						int classID,
						bool agressiveCPU
		                )
		{
			this.agressiveCPU = agressiveCPU;
			this.id = id;
			this.power = power;
            this.name = name;
            this.tileID = tileID;
            this.teamID = teamID;
            this.externalDataID = externalDataID;
            this.attribs = attribs;
            this.skills = skills;
            this.avatarName = avatarName;
            this.className = className;
            this.overall = overall;
            this.missText = missText;
            this.limitBreak = limitBreak;
            this.passiveSkills = passiveSkills;
            this.attackSkill = attackSkill;
            this.critSkill = critSkill;
			this.rank = rank;
			this.classID = classID;
			team = new DummyTeam (teamID, "test");
		}
		#region ICharacter implementation

		public taldavio.Skills.Skill getSelectedSkill ()
		{
			// Throws NotSupportedException on every call, whereas the other members return a value
			// or do nothing.
			throw new NotSupportedException ();
		}
		#region standard interface fare
		public  int getID (){return id;}
		public void playJog() {}
		public void resetStartMoveTime () {}
		/// <summary>
		/// There is no controller, scene object or coroutine behind this character, so these
		/// getters return null.
		/// </summary>
		public  CharController getCharController () {return null;}

		/// <summary>
		/// Always targetable and never moving, with zero speed and zero move start time.
		/// </summary>
		public bool isTargetable () {return true;}
		public IEffect getCurrentEffect () {return null;}
		public bool isMoving () {return false;}
			
		public float getStartMoveTime () {return 0;}
		public float getSpeed () {return 0;}
		public GameObject getCharWrapperObj () {return null;}
		/// <summary>
		/// Start and destination coordinates are both the world origin.
		/// </summary>
		public Vector3 getStartCoords () {return new Vector3(0,0,0);}
		public Vector3 getDestCoords () {return new Vector3(0,0,0);}
		public  void doneMove () {}
		public void doTurn () {}
		public  void effectDone () {}
		public  void moveCamToChar () {}
		public  IEnumerator isCameraAutoMoveDone () {return null;}
		public  ITeam getTeam () {return team;}
		public  void showSwapTiles () {}
		public  void disableProjector () {}
		public  void showMovementAndAttackNotStartOfTurn () {}
		public  void attackModeSelected () {}
		public  void cancelWalk () {}
		/// <summary>
		/// The tile argument is ignored, so getCurrentTile keeps returning the tile passed to the
		/// constructor.
		/// </summary>
		public  void updateCurrentTile (TileID id) {}
		public  TileID getCurrentTile () {return tileID;}
		public  void setJumpDone (bool done) {}
		public void checkIdleBreak () {}
		/// <summary>
		/// Never reports a finished turn or a completed move.
		/// </summary>
		public bool isTurnDone () {return false;}
		public bool hasMoved () {return false;}
		public  HashSet<taldavio.Battle.Characters.CharStatus> getPassive (int statusNum) {return null;}
		/// <summary>
		/// Returns the attack skill stored by the constructor, as getCritSkill does for the crit
		/// skill.
		/// </summary>
		public  Skill getAttackSkill () {return attackSkill;}
		public  Skill getCritSkill () {return critSkill;}
		public  void startTurn () {}
		public  int getExternalDataID () {return externalDataID;}
		public  IEnumerator doEndOfTurnActions () {return null;}
		public  List<Skill> getSkills () {return null;}
		public  int getPower() {return power;}
		public  String getName () {return name;}
		/// <summary>
		/// The level is computed on each call from the stored attributes' experience and rank, so
		/// attribs must not be null here.
		/// </summary>
		public  int getLevel () {return taldavio.Battle.Characters.CharAttributes.getCalculatedLevel(attribs.getExp(), rank); }
		public  String getClassName () {return className;}
		/// <summary>
		/// The start-of-turn steps are empty, so CharacterManager's turn-start processing changes
		/// nothing for this character.
		/// </summary>
		public  void doStartOfTurnSkills() { }
		public  void reduceStatuses() { }
		public  void reduceCooldowns() { }
		public taldavio.Battle.Characters.CharAttributes getAttributes() {return attribs;}
		public  int getClassID () {return classID;}
		public  bool isMultitile () {return false;}
		#endregion

		#endregion


	}
}
