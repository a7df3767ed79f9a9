using UnityEngine;

/// <summary>
/// The story talk before or after a quest battle: two portraits, left and right, and the line of
/// whichever side is talking. Next goes on along the conversation's nextID chain; at its end the
/// menu closes and tells the hex world loader or the battle, whichever opened it, that the cutscene
/// is over.
/// </summary>
public class CutsceneMenu : MonoBehaviour
{
	public SpriteText txtLeft;
	public SpriteText txtRight;
	public GameObject leftBubble;
	public GameObject rightBubble;
	public avatarLoader leftAvatar;
	public avatarLoader rightAvatar;
	public UIButton nextButt;
	public UIButton skipButt;

	/// <summary>
	/// The talk being shown; null when there is none.
	/// </summary>
	public Database.questDB.CutsceneConvo current;

	private bool fromLoader;
	private HexWorldLoader hwl;
	private bool inBattle;

	/// <summary>
	/// Set by the hex world loader that opened this menu, so it hears when the talk is over.
	/// </summary>
	public void SetHWL(bool isFromLoader, HexWorldLoader loader)
	{
		fromLoader = isFromLoader;
		hwl = loader;
	}

	/// <summary>
	/// Shows quest questID's talk for beforeAfter (0 before the battle, 1 after). A quest with no
	/// such talk closes the menu at once.
	/// </summary>
	public void Setup(int questID, int beforeAfter)
	{
		nextButt.scriptWithMethodToInvoke = this;
		nextButt.methodToInvoke = "NextPressed";
		skipButt.scriptWithMethodToInvoke = this;
		skipButt.methodToInvoke = "SkipPressed";
		Show(Database.questDB.GetQuestConvo(questID, beforeAfter));
	}

	/// <summary>
	/// As Setup, and tells whether a talk is now showing.
	/// </summary>
	public bool SetupForce(int questID, int beforeAfter = 0)
	{
		Setup(questID, beforeAfter);
		return current != null;
	}

	/// <summary>
	/// The talk before the first battle, opened by the battle tutorial, which hears when it is over.
	/// </summary>
	public void SetupForceFirstCut()
	{
		inBattle = true;
		Setup(1, 0);
	}

	public void NextPressed()
	{
		if (current == null)
		{
			return;
		}
		// A nextID of zero or less ends the talk.
		Show(current.nextID > 0 ? Database.questDB.GetNextConvo(current.nextID) : null);
	}

	public void SkipPressed()
	{
		Show(null);
	}

	private void Show(Database.questDB.CutsceneConvo convo)
	{
		current = convo;
		if (convo == null)
		{
			Finish();
			return;
		}

		// sideTalking 1 is the right side; any other value the left.
		bool right = convo.sideTalking == 1;
		leftBubble.SetActive(!right);
		rightBubble.SetActive(right);
		txtLeft.Text = right ? string.Empty : convo.convo;
		txtRight.Text = right ? convo.convo : string.Empty;

		if (leftAvatar != null && convo.leftPose > 0)
		{
			leftAvatar.SetSprite(Database.questDB.AvatarPose[convo.leftPose]);
		}
		if (rightAvatar != null && convo.rightPose > 0)
		{
			rightAvatar.SetSprite(Database.questDB.AvatarPose[convo.rightPose]);
		}
	}

	private void Finish()
	{
		if (fromLoader && hwl != null)
		{
			hwl.cutsceneOn = false;
		}
		if (inBattle)
		{
			MenuManager.Instance.gmc.cutSceneDone();
		}
		Destroy(gameObject);
	}
}
