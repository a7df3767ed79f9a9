/*
 * Static holder for the player's login and Game Center details. getSFSObject packs these details
 * into an SFSObject for sending.
 */
using Sfs2X.Entities.Data;
	//User data to be sent to sessions to auth players for example
	public static class UserData
	{
		public static int userID = 0;
		public static string pass;
		public static bool uaEnabled = false;
		
		#region GameCenter
		public static string gameCenterID;
		public static string gameCenterAlias;
		public static bool connectedToGameCenter = false;
		#endregion
		
    	/// <summary>
    	/// Returns null in every case, so getSFSObject never adds the "nt" key.
    	/// </summary>
    	public static string getNotificationToken()
    	{
			return null;
		}

		#region Utility methods
		public static ISFSObject getSFSObject()
		{
			ISFSObject obj = new SFSObject();
			
			// "ua" is always written; "gcID" and "gcAlias" are added only while connected to Game
			// Center.
			obj.PutBool("ua" , uaEnabled );
			if ( connectedToGameCenter )
			{
				obj.PutUtfString("gcID"	 		 , gameCenterID );
				obj.PutUtfString("gcAlias"	  	 , gameCenterAlias );
			}
			
			if ( getNotificationToken() != null )
			{
				obj.PutUtfString("nt", UserData.getNotificationToken() );
			}
			
			return obj;
		}
		#endregion
	}
