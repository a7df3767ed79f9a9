/*
 * On and off switch for an input handler, driven by enable and disable.
 */
using UnityEngine;

namespace taldavio.Battle.Interfaces{
	public interface IInputHandler {

		void enable();

		void disable();
	}
}
