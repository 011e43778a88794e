/*
 * Makes the child UIMenuButtons act as one radio group: a press forwards the button's index as a
 * message and clears every other button's pressed flag.
 */
using UnityEngine;

public class UIRadioButtons : MonoBehaviour {
	public GameObject control;
	private UIMenuButton[] buttons;
	public string commandToSend = "OnFilterShip";
	
	// Use this for initialization
	void Start () {
		buttons = gameObject.GetComponentsInChildren<UIMenuButton>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void OnButtonPressed(int i)
	{
		if(control != null)
		{
			// The explicit control target takes priority, and the parent is the fallback; with
			// neither, no message is sent but the group still updates.
			control.SendMessage(commandToSend, i);
		}
		else if(transform.parent != null)
		{
			transform.parent.gameObject.SendMessage(commandToSend, i);
		}
		
		foreach (UIMenuButton g in buttons)
		{
			if(g.commandParam != i)
				g.isPressed = false;
		}
	} 
	
	private void SetButtonPress(int i)
	{
		// The buttons are fetched here too because this can run before Start has filled the array.
		if(buttons == null) buttons = gameObject.GetComponentsInChildren<UIMenuButton>();
		if(buttons != null)
		{
			foreach (UIMenuButton g in buttons)
			{
				if(g.commandParam != i)
					g.isPressed = false;
				else
					g.isPressed = true;
			}
		}
	}
}
