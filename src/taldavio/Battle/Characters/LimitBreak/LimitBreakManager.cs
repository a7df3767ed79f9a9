/*
 * Tracks limit-break points per team ID and compares them with a shared threshold of half of
 * totalpts, at least 1.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities.Data;
using taldavio.Local;
using taldavio.Battle.Helpers;

namespace taldavio.Battle.Characters.LimitBreak
{
    public class LimitBreakManager
    {
		private IDictionary<int, int> limitBreakPoints;
        public int totalpts;

		public LimitBreakManager ()
        {
            limitBreakPoints = new Dictionary<int,int>();
		}

        /// <summary>
        /// teamID is not used, so every team shares the same threshold. For example, totalpts 7
        /// gives (int)3.5 = 3, while totalpts 0 or 1 gives 0, which is raised to 1.
        /// </summary>
        public int getLimit(int teamID)
        {
            return Mathf.Max((int)((float)totalpts*0.5f), 1);
        }
        
		/// <summary>
		/// Points accumulate per team; negative values lower the total.
		/// </summary>
		public void addLimitBreakPoints(int teamID, int points)
        {
            if (limitBreakPoints.ContainsKey(teamID))
            {
                limitBreakPoints[teamID] += points;
            }    
            else
            {
				limitBreakPoints[teamID] = points;
            }
		}

		/// <summary>
		/// Returns the fraction of the threshold reached, clamped to [0,1]. An unknown team reads
		/// as 0 points.
		/// </summary>
		public float getLimitPct(int teamID)
        {
			int pts = 0;
            limitBreakPoints.TryGetValue(teamID, out pts);
			return Mathf.Clamp((pts*1F)/getLimit(teamID), 0F, 1F);
		}

		public int getPoints(int teamID){
            int pts = 0;
            limitBreakPoints.TryGetValue(teamID, out pts);
			return pts;
		}

		public void clearPoints(int teamID){
			// Creates the entry at 0 if the team had none.
			limitBreakPoints[teamID] = 0;
		}

        public bool isLimitBreakReady(int teamID)
        {
            int pts = 0;
            limitBreakPoints.TryGetValue(teamID, out pts);
            // Ready once the team's points reach the threshold; an unknown team has 0 points,
            // which is never enough because the threshold is at least 1.
            if (pts >= this.getLimit(teamID))
            {
                return true;
            }
			return false;
		}
    }
}
