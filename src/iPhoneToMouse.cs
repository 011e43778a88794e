/*
 * Imitates the touch API with the mouse: touchCount reports one touch while either of the first
 * two buttons is held or released this frame, and GetTouch maps a button's state to a touch phase
 * at the mouse position.
 */
using UnityEngine;

public class iPhoneToMouse {
	
	public iPhoneToMouse() {}
	
	public struct pos {
		public Vector2 position;
		public iPhoneTouchPhase phase;
	}

	public int touchCount {
		get {
			if (	 Input.GetMouseButton (0) 
			     || Input.GetMouseButton (1) 
			     || Input.GetMouseButtonUp(0)
			     || Input.GetMouseButtonUp(1)
			    ) {
				return 1;
			}
			return 0;
		}
	}

	public pos GetTouch(int ID) {
		pos screenPos = new pos();
		screenPos.position = Input.mousePosition;
		
		// If the button is untouched, the phase stays at the enum's default value.
		if(Input.GetMouseButtonDown(ID)) {
			screenPos.phase = iPhoneTouchPhase.Began;
		}
		else if(Input.GetMouseButton(ID)){
			screenPos.phase = iPhoneTouchPhase.Moved;
		}
		
		// Checked last so a release wins; a button pressed and released in the same frame reports
		// Ended.
		if(Input.GetMouseButtonUp(ID)) {
			screenPos.phase = iPhoneTouchPhase.Ended;
		}
		return screenPos;
	}
}
