/*
 * Passes values straight through to HUD fill sprites: hit points, mp and armor, plus charge and
 * reload bars that the caller indexes by slot.
 */
using UnityEngine;

public class UIPlayer : MonoBehaviour
{
	public UIFilledSprite hpBar; 
	public UIFilledSprite mpBar; 
	public UIFilledSprite dmBar;
	public UIFilledSprite[] chargeBars;
	public UIFilledSprite[] reloadingBars;

	
	public UILabel[] reLoading;
	
	void Awake ()
	{
	}
	
	void Update ()
	{
	}
	
	public void SetHp (float _hp)
	{
		// hp bar
		hpBar.fillAmount = _hp; 
	}
	
	public void SetMp (float _mp)
	{
		// mp bar 
		mpBar.fillAmount = _mp; 
	}
	
	public void SetDm (float _armor)
	{
		dmBar.fillAmount = _armor; 
	}
	
	public void SetChargeRate (int i, float _value)
	{
		chargeBars [i].fillAmount = _value; 
	}
	
	/// <summary>
	/// Shows or hides the reload label for slot i and sets its bar. The default of 0 empties the
	/// bar.
	/// </summary>
	public void SetReloading (int i, bool status,float fractionToWait=0)
	{
		reLoading [i].enabled = status; 
		reloadingBars[i].fillAmount = fractionToWait; 
	}
}
