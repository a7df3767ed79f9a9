using UnityEngine;
using System.Collections;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.Tile;

/// <summary>
/// The behaviour on a character's model in battle: it links the model to its character, plays its
/// animations, walks it along the path its pathfinder gives, and starts its turns.
/// </summary>
[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(MeshRenderer))]
public class CharController : MonoBehaviour
{
	/// <summary>
	/// Seconds the death animation is given before the character is taken off the map.
	/// </summary>
	public const float DEATH_TIME = 1.0f;

	/// <summary>
	/// World units a character walks per second.
	/// </summary>
	public const float WALK_SPEED = 6f;

	/// <summary>
	/// Seconds between a team's turn being announced and its first CPU unit starting.
	/// </summary>
	public const float TURN_START_DELAY = 1.0f;

	public ICharacter character;

	/// <summary>
	/// The mesh whose materials show tint, outline and grey-out: the controller's own object when no
	/// object with a mesh is given.
	/// </summary>
	public GameObject model;

	/// <summary>
	/// Where health bar and icons sit above the head.
	/// </summary>
	public Transform aboveHeadMarker;

	/// <summary>
	/// The effect prefab (under Battle/Prefabs/Effects) this character's actions play.
	/// </summary>
	public string defaultEffect = string.Empty;

	/// <summary>
	/// Brightness the model is shown at: 1 normally, lower while greyed out.
	/// </summary>
	public float curColor = 1f;

	public SkillTarget skillTarget;

	private bool colliderOn = true;
	private Vector3 baseScale;
	private bool scaled;

	void Awake()
	{
		baseScale = transform.localScale;
		if (model == null || model.renderer == null)
		{
			model = gameObject;
		}
		if (aboveHeadMarker == null)
		{
			aboveHeadMarker = transform;
		}
	}

	void Update()
	{
		if (character == null || !character.isMoving())
		{
			return;
		}
		GameObject wrapper = character.getCharWrapperObj();
		if (wrapper == null)
		{
			return;
		}
		Vector3 from = character.getStartCoords();
		Vector3 to = character.getDestCoords();
		float duration = Vector3.Distance(from, to) / WALK_SPEED;
		float t = duration <= 0f ? 1f : (Time.time - character.getStartMoveTime()) / duration;
		Vector3 pos = Vector3.Lerp(from, to, Mathf.Clamp01(t));
		wrapper.transform.position = new Vector3(pos.x, 0, pos.z);
		if (t >= 1f)
		{
			updateY(false);
			character.doneMove();
		}
	}

	/// <summary>
	/// Puts the model on the ground of the tile under it.
	/// </summary>
	public void updateY(bool smooth)
	{
		Vector3 pos = transform.position;
		RaycastHit hit;
		float y;
		if (Physics.Raycast(new Ray(new Vector3(pos.x, 1000f, pos.z), Vector3.down), out hit, 2000f, 1 << 8))
		{
			y = hit.point.y;
		}
		else
		{
			BattleTile bt = BattleHelper.mapManager == null ? null : BattleHelper.mapManager.getTile(TileTools.getTileIDFromCoords(pos));
			y = bt == null ? pos.y : (float)bt.height * TileTools.TILE_SIZE;
		}
		transform.position = new Vector3(pos.x, y, pos.z);
	}

	public bool colliderEnabled()
	{
		return colliderOn;
	}

	public void enableCollider()
	{
		colliderOn = true;
	}

	/// <summary>
	/// The selected unit stands a little taller than the others.
	/// </summary>
	public void scaleUp()
	{
		if (scaled)
		{
			return;
		}
		scaled = true;
		transform.localScale = baseScale * 1.15f;
	}

	public void scaleDown()
	{
		scaled = false;
		transform.localScale = baseScale;
	}

	public void setSkillTarget(SkillTarget t)
	{
		skillTarget = t;
	}

	/// <summary>
	/// The character's turn begins: the camera goes to it, then it takes its turn (the AI's
	/// choice for a CPU unit, the movement and target tiles for the player's).
	/// </summary>
	public void startTurn(ICharacterManager charManager, taldavio.Battle.StateMachine.StateMachine stateMachine, bool isCPU)
	{
		StartCoroutine(takeTurn(isCPU));
	}

	IEnumerator takeTurn(bool isCPU)
	{
		if (isCPU)
		{
			character.moveCamToChar();
			yield return StartCoroutine(character.isCameraAutoMoveDone());
		}
		character.doTurn();
	}

	/// <summary>
	/// Starts the character's turn after the turn announcement has shown.
	/// </summary>
	public void startTurnWithDelayStart()
	{
		StartCoroutine(delayedStart());
	}

	IEnumerator delayedStart()
	{
		yield return new WaitForSeconds(TURN_START_DELAY);
		if (BattleHelper.stateMachine != null && BattleHelper.stateMachine.battleDone)
		{
			yield break;
		}
		character.startTurn();
	}

	/// <summary>
	/// Viewing another unit: the camera goes to it and its reach is shown.
	/// </summary>
	public void showMovementAndInfo()
	{
		StartCoroutine(showInfo());
	}

	IEnumerator showInfo()
	{
		character.moveCamToChar();
		yield return StartCoroutine(character.isCameraAutoMoveDone());
		character.showMovementAndAttackNotStartOfTurn();
		if (BattleHelper.stateMachine.getGameState() == taldavio.Battle.StateMachine.StateMachine.States.WAITING_FOR_CAMERA)
		{
			BattleHelper.stateMachine.viewingOtherCharInfo();
		}
	}

	/// <summary>
	/// A boss's entrance, played before the battle starts.
	/// </summary>
	public IEnumerator playIntroAnim()
	{
		if (animation != null && animation["intro0"] != null)
		{
			animation.CrossFade("intro0", 0.1f);
			yield return new WaitForSeconds(animation["intro0"].length);
			animation.CrossFade("idle0", 0.1f);
		}
	}

	/// <summary>
	/// Back to the combat idle after being picked as a target.
	/// </summary>
	public void playTransToIdle()
	{
		Character c = character as Character;
		if (c != null && !c.dead)
		{
			c.playIdle(0);
		}
	}

	public void startPlayingJogIntro()
	{
		if (animation != null && animation["jog0"] != null)
		{
			animation.CrossFadeQueued("jog0", 0.1f);
		}
	}

	/// <summary>
	/// The character has died and left its team: its death plays, then it leaves the map (and
	/// the battle ends if its team is gone).
	/// </summary>
	public void playDeathAnim()
	{
		StartCoroutine(die());
	}

	IEnumerator die()
	{
		if (animation != null && animation["death0"] != null)
		{
			animation.CrossFade("death0", 0.1f);
		}
		yield return new WaitForSeconds(DEATH_TIME);
		(BattleHelper.charManager as CharacterManager).destroyChar(character);
	}
}
