using System.Collections.Generic;

namespace taldavio.Battle.Characters
{
	/// <summary>
	/// The timed statuses of one code on a character; several can run at once.
	/// </summary>
	public class CharStatusList
	{
		public List<CharStatus> csl;

		public CharStatusList()
		{
			csl = new List<CharStatus>();
		}
	}
}
