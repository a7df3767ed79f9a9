/*
 * A chat list entry that shows a sender line, the message body and how long ago the message was
 * sent. Setup fills the first two and stores the timestamp. Update then rewrites the age text
 * about once a second.
 */
using UnityEngine;
using System;

public class OnlineChatMenuListitem : MonoBehaviour {
	
	public SpriteText newSprTitle;
	public SpriteText newSprBody;
	public SpriteText newSprTS;
	
	private int time;
	
	//timer for updating the timestamp
	private float timer;
	
	public void Setup(string title, string message, int timestamp)
	{
		if(newSprTitle != null)
		{
			newSprTitle.Text = title+"[#aaaaaa] Says...";
		}
		if(newSprBody != null)
		{
			newSprBody.Text = message;
		}
		time = timestamp;
	}
	
	/////////////////////////////////////////////////
	private void CalcString()
	{
		if(newSprTS != null)
		{
			DateTime date = time.ToDateTime();
			TimeSpan ts = DateTime.Now - date;
			string timestamp = "[#aaaaaa]";
			// Under a minute the text is plain "just now", because this assignment replaces the
			// grey prefix instead of appending to it.
			if(ts.TotalSeconds < 60)
			{
				timestamp = "just now";
			}
			else if(ts.TotalSeconds < 60 * 60)
			{
				// Truncates, so 90 seconds shows as 1 minute; anything from 60 to 119 seconds uses
				// the singular form.
				int minutes = (int)(ts.TotalSeconds / (double)60);
				if(minutes > 1)
				{
					timestamp += minutes + " minutes ago";
				}
				else
				{
					timestamp += minutes + " minute ago";
				}
			}
			else if(ts.TotalSeconds < 60 * 60 * 24)
			{
				int hours = (int)(ts.TotalSeconds / (double)(60 * 60));
				if(hours > 1)
				{
					timestamp += hours + " hours ago";
				}
				else
				{
					timestamp += hours + " hour ago";
				}
			}
			else
			{
				timestamp += date.ToString();
			}
			newSprTS.Text = timestamp;
		}
	}
	
	/////////////////////////////////////////////////
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		// Setup does not call CalcString, so the age text first appears only after the first
		// second has passed.
		if(timer > 1)
		{
			//update the ts
			CalcString();
			timer = 0;
		}
	}
}
