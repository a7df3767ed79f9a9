/*
 * Entry points that put the battle state machine into a camera wait or end the battle.
 */
using UnityEngine;

namespace taldavio.Battle.Interfaces{
	public interface IStateMachine {
		void waitForCamera();

		void battleOver();
	}
}
