/*
 * Contract for the battle's central hub. It receives map clicks and long presses with world
 * positions, and supplies the camera container, maps, asset bundles and audio clips. It also
 * instantiates objects, sends a command with a SmartFoxServer ISFSObject payload to the server,
 * and drives the setup completion steps.
 */
using UnityEngine;

using Sfs2X.Entities.Data;

namespace taldavio.Battle.Interfaces
{
	public interface IGameManager
	{
		GameObject getMainCameraContainer();
		void mapContainerChildClicked(GameObject gameObjectClicked, Vector3 clickLocation);
		void mapContainerLongPress(GameObject gameObjectClicked, Vector3 clickLocation);
		void Log(object message);
		GameObject getPreloadedMap();
		void swappingDone();
		AssetBundle getAssetBundle(string bundleName);
		GameObject createGameObj(Object o);
		void finishBattleSetup();
		void battleSetupCompleted();
		AudioClip getAudioClip(int id);
		void sendMessageToServer(string command, ISFSObject paramsObj);
		void placeCharsAndFinishSetup();

	}
}
