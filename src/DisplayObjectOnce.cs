using System.Collections;
using UnityEngine;

/// <summary>
/// Shows an object for a while, the first time only.
/// </summary>
public class DisplayObjectOnce : MonoBehaviour
{
	bool displayed = false;

	public void DisplayObjectAWhile(Transform _object, float _seconds)
	{
		if (displayed || _object == null)
			return;
		displayed = true;
		StartCoroutine(DisplayHelper(_object.gameObject, _seconds));
	}

	IEnumerator DisplayHelper(GameObject _object, float _seconds)
	{
		_object.SetActiveRecursively(true);
		yield return new WaitForSeconds(_seconds);
		if (_object != null)
			_object.SetActiveRecursively(false);
	}
}
