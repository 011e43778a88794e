using System;
using UnityEngine;

public class StarportSceneManagerNew : SceneController
{
	public static event Action onChristmasSetting;
	public static event Action onUndockStarport;
	public static event Action onRepairNFuelUp;
}
