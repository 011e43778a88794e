using UnityEngine;

/// <summary>
/// A building's trigger: sends its command to the GameController object when the player's ship
/// enters it.
/// </summary>
public class CommandOnCollision : MonoBehaviour
{
	public string commandToSend;

	void OnTriggerEnter(Collider _other)
	{
		GameObject controller = GameObject.FindWithTag("GameController");
		if (controller != null && !string.IsNullOrEmpty(commandToSend))
			controller.SendMessage(commandToSend, SendMessageOptions.DontRequireReceiver);
	}
}
