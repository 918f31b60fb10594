/*
 * Lazily created singleton handing out opponent info in enum order, from Dumbo after Init,
 * advancing one value per call.
 */
using UnityEngine;

public class ChallengeManager :  MonoBehaviour {
  private static ChallengeManager _instance;
	public static ChallengeManager instance {
		get {
			if(_instance == null)
				_instance = new GameObject("ChallengeManager").AddComponent<ChallengeManager>();
			return _instance;
		}
	}
	
	public void Init() {
		curActor = ActorPlayer.Dumbo;
	}
	
	
	
	public ActorPlayerInfo GetActorPlayer() {
		ActorPlayer tempActor = curActor;
		curActor = curActor + 1;
		// Reaching PVP1 switches the cursor to Unknown instead.
		if(curActor == ActorPlayer.PVP1)
			curActor = ActorPlayer.Unknown;

		return ActorPlayerManager.instance.GetActorPlayerInfo((int)tempActor);
	}
	
	
	ActorPlayer curActor;
	

}
