using UnityEngine;

/// <summary>
/// Something a character carries that reacts to what happens to it: being hit, the end of a
/// skill sequence, the start of its turn and its removal. Most show an effect object named
/// fxObjName on the character (_gameObject, the character controller's object); the character
/// removes every event of a name when the status behind it ends.
/// </summary>
public class CharEvent : Object
{
	protected GameObject _gameObject;
	protected string fxObjName;
	protected GameObject fxGameObject;

	public CharEvent(GameObject go)
	{
		_gameObject = go;
	}

	public string fxName
	{
		get { return fxObjName; }
	}

	/// <summary>
	/// The character was hit. True takes the event off the character.
	/// </summary>
	public virtual bool onGetHit()
	{
		return false;
	}

	public virtual void onSkillSequenceComplete()
	{
	}

	public virtual void onTurnStart()
	{
	}

	public virtual void onRemove()
	{
	}
}
