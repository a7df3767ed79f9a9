/*
 * Runs a standalone test loop for a battle effect prefab. It fills the attacker and target
 * controllers with placeholder characters, plays the attack and the prefab's effect against the
 * first target, and plays get-hit once ActionEffect signals it is ready. It then starts again once
 * the effect is done. Static state in ActionEffect, its data list and readiness checks, ties the
 * steps together, so Start must build the list before the first useSkill run.
 */
using UnityEngine;
using System.Collections;
using taldavio.Battle;
using taldavio.Skills;
using System.Collections.Generic;
using taldavio.Battle.StateMachine;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;
using taldavio.Battle.Characters;
using taldavio.Battle.Characters.BattleTeams;
using taldavio.Battle.Actions;

public class EffectTester : MonoBehaviour {

	private static bool isPlaying = false;

	public GameObject EffPrefab;

	EffectTestParams etp;
	public CharController attacker;
	public CharController[] targets;
	Skill skill;

	public bool loop = true;

	void Awake() {
		// If the prefab has both timer components, the BasicDoubleTimer params are read second and
		// win.
		if (EffPrefab.GetComponent<MultiTargetDoubleTimer>() != null) {
			etp = EffPrefab.GetComponent<MultiTargetDoubleTimer> ().ep;
		}
		if (EffPrefab.GetComponent<BasicDoubleTimer>() != null) {
			etp = EffPrefab.GetComponent<BasicDoubleTimer> ().ep;
		}
	}

	//dummy conjuring
	void conjureAttacker(CharController chctrl) {
		// All-zero placeholder attributes, team and skill; the skill goes into the field so
		// useSkill can read autoPlayGetHit.
		CharAttributes attributes = new CharAttributes (0f,0,0,0,0,0f,0f,0,0,0,0,0,0f,0f,0,0,0.0M,0,0);
		TeamController tc = new TeamController (0, string.Empty, 0);
		Team t = new Team (0, string.Empty, tc);
		skill = new Skill (0,0,0,string.Empty,null,null,0,null,0,null,0,string.Empty, string.Empty,true,0,null,0M);
		Character atkchar = new Character (0, string.Empty, null, t, 1, 
			attributes,null,string.Empty,string.Empty,
			0,string.Empty,0,null,
			skill,null,null,null,0,0,0,false,1);
		chctrl.character = atkchar;
		atkchar.cc = chctrl;
		atkchar.cc.setSkillTarget (null);
	}
	void conjureTarget(CharController chctrl) {
		CharAttributes attributes = new CharAttributes (0f,0,0,0,0,0f,0f,0,0,0,0,0,0f,0f,0,0,0.0M,0,0);
		TeamController tc = new TeamController (0, string.Empty, 0);
		Team t = new Team (0, string.Empty, tc);
		// This local skill shadows the field, so the field keeps the attacker's skill.
		Skill skill = new Skill (0,0,0,string.Empty,null,null,0,null,0,null,0,string.Empty, string.Empty,true,0,null,0M);
		Character atkchar = new Character (0, string.Empty, null, t, 1, 
			attributes,null,string.Empty,string.Empty,
			0,string.Empty,0,null,
			skill,null,null,null,0,0,0,false,1);
		chctrl.character = atkchar;
		atkchar.cc = chctrl;
		atkchar.cc.setSkillTarget (null);
	}

	// Use this for initialization
	void Start () {
		// A fresh state machine and data list replace the shared static battle state before any
		// character is set up.
		BattleHelper.stateMachine = new StateMachine ();


		//dummy skill data
		ActionEffect.data = new List<ActionFloatingData>();

		conjureAttacker (attacker);
		for (int i=0; i<targets.Length; i++) {
			conjureTarget(targets[i]);

			string getHitFx = "hitfx";
			
			// One floating-data entry per target, each using the hitfx effect name and the
			// attacker as source.
			ActionFloatingData data = new ActionFloatingData(
				targets[i].transform.position, "Hit!", targets[i], "getHit0", getHitFx, attacker , 0, string.Empty, Color.red);
			ActionEffect.data.Add(data);

		}

		// Only the first target is passed, so targets needs at least one element.
		StartCoroutine(useSkill(attacker.character as Character, targets[0].character as Character));
				

		
	}


	IEnumerator useSkill(Character c, Character t){
		ActionEffect.reset ();
		iTween.LookTo (c.cc.gameObject, iTween.Hash (
			"looktarget", t.cc.gameObject.transform,
			"time", 0.5f,
			"axis", "y"));
		iTween.LookTo (t.cc.gameObject, iTween.Hash (
			"looktarget", c.cc.gameObject.transform,
			"time", 0.5f,
			"axis", "y"));
		//animation
		if(c.cc.animation["idle0"]){
			c.cc.animation.CrossFade("idle0",0.33f);
		}
		
		// Waits past the 0.5 s turn so both characters face each other before the attack starts.
		yield return new WaitForSeconds(0.75f);
		
		c.cc.animation.Stop();
		// The clip name is built from the prefab's params, e.g. attackNum 2 plays attack2.
		c.cc.animation.Play("attack" + etp.attackNum, PlayMode.StopAll);
		ActionEffect proj = EffPrefab.GetComponent<ActionEffect>();
		proj = Object.Instantiate(proj) as ActionEffect;
		proj.initEffect(attacker, targets[0]);

		// Get-hit playback waits until ActionEffect reports ready, then runs through SkillManager
		// for every entry in ActionEffect.data.
		yield return StartCoroutine(isReadyToPlayGetHit());
		if (skill.autoPlayGetHit) {
			foreach (ActionFloatingData data in ActionEffect.data) {
				SkillManager.Instance.playGetHitOnTarget (data, c);
			}
		}
		yield return StartCoroutine(isEffectDone());

	}

	void playGetHitOnTarget(ActionFloatingData data , Character c){
		if(data.targetController!=null){
			Character targetChar = data.targetController.character as Character;
			if(data.hitEffect!=null){
				GameObject hfx = null;
				
				// The hit effect is looked up by name under Battle/Prefabs/Effects; a missing
				// asset is logged and skipped.
				hfx = Resources.Load("Battle/Prefabs/Effects/" + data.hitEffect) as GameObject;
				if(hfx==null){
					Debug.LogError("Battle/Prefabs/Effects/" + data.hitEffect + " not found!");
				}
				else {
					ActionEffect proj = hfx.GetComponent<ActionEffect>();
					proj = Object.Instantiate(proj) as ActionEffect;
					
					proj.name=data.hitEffect;
				}
			}
			
			//------------------ SOUND -----------------
			if (data.attacker != null && data.hitSoundNum > 0) {
				// The clip comes from the attacker's getHitSounds at hitSoundNum and plays through
				// the target's controller; index 0 never plays because hitSoundNum must be above
				// zero.
				CharSoundController attackerSounds = data.attacker.GetComponent<CharSoundController>();
				if (attackerSounds != null 
				    && attackerSounds.sounds.getHitSounds.Length > data.hitSoundNum
				    && attackerSounds.sounds.getHitSounds[data.hitSoundNum] != null ) {
					CharSoundController targetSounds = data.targetController.GetComponent<CharSoundController>();
					if (targetSounds != null) {
						targetSounds.playClip(attackerSounds.sounds.getHitSounds[data.hitSoundNum]);
					}
				}
			}
			
		}
	}
	
	IEnumerator isReadyToPlayGetHit(){
		// The do-while always yields at least one frame before the first check.
		do {
			yield return null;
		}
		while(!ActionEffect.isReadyToPlayGetHit());
	}
	IEnumerator isEffectDone(){
		do {
			yield return null;
		}
		while(!ActionEffect.isEffectDone());
	}
	// Update is called once per frame
	void Update () {
		// Starts a new run on any frame where the effect is done and loop is set.
		if (ActionEffect.isEffectDone () && loop) {
			StartCoroutine(useSkill(attacker.character as Character, targets[0].character as Character));
		}
	}
}
