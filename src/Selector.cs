/*
 * Integer picker shown in selLabel and limited by minVal and maxVal. Update polls the prev and
 * next buttons every frame: the first frame of a press steps by one, and holding past pressTimeout
 * repeats the step each frame with a growing step size. Releasing both buttons resets the step
 * size and the first-press state. With both bounds left at 0, stepping keeps the value at 0.
 */
using UnityEngine;

public class Selector : MonoBehaviour 
{
	public float pressTimeout = 0.5f;
	public float incPerSec = 5.5f;
	
	public UILabel selLabel;
	public UIButton prevButton;
	public UIButton nextButton;
	
	protected float incVelocity;
	protected float incVal;
	protected bool wasPressed;	
	protected float timer;
	protected int currVal = 0;
	protected int minVal = 0;
	protected int maxVal = 0;

	/// <summary>
	/// The setter refreshes the label but does not clamp; only IncIndex and DecIndex keep the value
	/// inside minVal and maxVal.
	/// </summary>
	public int CurrVal
	{
		get {
			return this.currVal;
		}
		set {
			this.currVal = value;
			this.RefreshLabel();
		}
	}
	
	public int MinVal
	{
		get {
			return this.minVal;
		}
		set {
			this.minVal = value;
		}
	}
	
	public int MaxVal
	{
		get {
			return this.maxVal;
		}
		set {
			this.maxVal = value;
		}
	}

	void Start () 
	{
		this.RefreshLabel();
		incVal = 1.0f;
	}
	
	/// <summary>
	/// After the first-press step, the timer counts down; then every frame steps by floor(incVal),
	/// where incVelocity gains incPerSec*dt² per frame. For example, at dt 0.02 and incPerSec 5.5
	/// the velocity gains 0.0022 each frame, and the step becomes 2 once incVal reaches 2.
	/// </summary>
	protected void UpdateState(bool dec)
	{
		if (!this.wasPressed) 
		{
			this.wasPressed = true;
			this.timer = this.pressTimeout;
			if (dec)
			{
				DecIndex();
			}
			else
			{
				IncIndex();
			}
			return;
		}
		
		if (this.timer > 0.0f)
		{
			this.timer -= Time.deltaTime;
		}
		else
		{
			this.incVelocity += 
				 this.incPerSec * Time.deltaTime * Time.deltaTime;
			this.incVal += this.incVelocity;
			
			if (dec)
			{
				DecIndex();
			}
			else
			{
				IncIndex();
			}
		}
	}
	
	void Update () 
	{
		// prev is checked first, so if both buttons read as pressed the value decreases.
		if (this.prevButton.state == UIButtonColor.State.Pressed)
		{
			UpdateState(true);
		}
		else if (this.nextButton.state == UIButtonColor.State.Pressed)
		{
			UpdateState(false);
		}
		else
		{
			// No button is held: the step goes back to 1, the acceleration is cleared, and the
			// next press counts as a first press.
			this.incVal = 1.0f;
			this.incVelocity = 0.0f;
			this.wasPressed = false;
		}
	}

	protected void IncIndex()
	{
		this.currVal = Mathf.Min (
			this.currVal + Mathf.FloorToInt(this.incVal), 
			this.maxVal);
		this.RefreshLabel();
	}
	
	protected void DecIndex()
	{
		this.currVal = Mathf.Max (
			this.currVal - Mathf.FloorToInt(this.incVal), 
			this.minVal);
		this.RefreshLabel();
	}
	
	protected void RefreshLabel()
	{
		 this.selLabel.text = this.currVal.ToString();
	}

	public void OnNextButton()
	{
	}

	public void OnPrevButton()
	{
	}
	
	public void Enable(bool enable)
	{
		this.prevButton.isEnabled = enable;
		this.nextButton.isEnabled = enable;
	}
}
