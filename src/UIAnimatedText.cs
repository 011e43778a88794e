/*
 * Counts an integer label from its last value to a target over a set time, rewriting the formatted
 * text each frame until the two values match.
 */
using Aperture;
using UnityEngine;

public class UIAnimatedText : MonoBehaviour
{
    public int currentValue;
    
    public int targetValue;
    
    private UILabel valueGuiText;
    
    private string valueFormat = "{0}";
    
    private float currentValueInFloat;
    
    private int lastValue;
    
    private float accumulatedTime;
    
    private float animationTime;
    
    /// <summary>
    /// Each call restarts the count from the value currently shown. Animated.False jumps straight
    /// to the target, and then Update has nothing left to do.
    /// </summary>
    public void SetValue(int _targetValue, string _format, float _animationTime = 2f, Animated isAnimated = Animated.True)
    {
        targetValue = _targetValue;
        valueFormat = _format;
        animationTime = _animationTime;
        
        //if not to animated, we set current value to target
        if (isAnimated == Animated.False)
        {
            currentValue = targetValue;
            currentValueInFloat = currentValue;
			
			// Fetches the label here if Awake has not yet set it.
			if(valueGuiText == null)
			{
				valueGuiText = GetComponent<UILabel>();
			}
			
            valueGuiText.text = string.Format(valueFormat, currentValue);
        }
        
        //reset
        lastValue = currentValue;
        accumulatedTime = 0;
    }

    private void Awake()
    {
        valueGuiText = GetComponent<UILabel>();
        currentValueInFloat = currentValue;
    }

    private void Update()
    {
        if (targetValue != currentValue)
        {
            accumulatedTime += Time.deltaTime;
            // A zero or negative time, or a finished timer, snaps to the target. For example,
            // going from 100 to 200 over 2 s shows 125 at 0.5 s, since the cast truncates the
            // lerp.
            if (animationTime > 0 && accumulatedTime < animationTime)
            {
                currentValue = (int)Mathf.Lerp(lastValue, targetValue,
                    Mathf.Clamp(accumulatedTime / animationTime, 0.0f, 1.0f));
            }
            else
            {
                currentValue = targetValue;
            }
            
            valueGuiText.text = string.Format(valueFormat, currentValue);
        }
    }
}
