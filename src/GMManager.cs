using System;
using System.Collections;
using UnityEngine;

public class GMManager : MonoBehaviour
{
	public static event Action limitDockEvent;
	public bool isActive = true;
	public bool loadingBattleScene = false;
	public Hashtable gmNpcs = new Hashtable();

	public void ShowFollowingTooClose(bool _show, float _timeLeft) { }
	public void ShowFollowingTooFar(bool _show, float _timeLeft) { }
	public void TriggerBattleFromPirate(GMNpc _npc) { }
	public void StartZoomNpc() { }
	public void FollowTargetEscape() { }
	public void FollowTargetLost() { }
	public void FollowTargetFinished() { }
	public void ConfirmSmugglingStart() { }
	public void ConfirmSmugglingEnd() { }
	public void SearchCompleted() { }
	public void RobTargetFailed() { }
	public int[] GenerateRoute(int _from, int _to, int _avoid, int _round) { return new int[0]; }
	public void OnNpcSelfDestroy(int _npcId, int _roundId) { }
	public void SaveMapImmediately() { }
}
