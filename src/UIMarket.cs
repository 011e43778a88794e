using System;
using UnityEngine;

public class UIMarket : MonoBehaviour
{
	public static event Action<int, int> onGoldenRouteFound;
}
