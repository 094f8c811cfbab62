using UnityEngine;

/// <summary>
/// Primarily used by audio to create a TimedAction that needs
/// to fire at a particular point in some dialogue. Eg, for
/// emotions or various behaviours to set the scene properly
/// 
/// </summary>
/// <param name="action">The Delegate or lambda to invoke</param>
/// <param name="normalizedTime">A number between 0.0 and 1.0 -
/// determines the point of the given audio clip to fire the
/// TimedAction</param>
/// <param name="key">An arbitrary name for the audio clip to
/// use the normalized time on (though you will typically want 
/// to use the same key as the associated audio clip)
/// Use NULL or Empty to fire at the end of the current
/// audio queue.</param>
/// <param name="time">Typically not used or provided.
/// Used internally by the AudioQueue class to
/// set the execution time.</param>
public class TimedAction {

  /// <summary>
  /// normalizedTime is stored, and the Time setter scales any time value by it.
  /// </summary>
  public TimedAction(System.Action action, float normalizedTime = 1f, string key = null, float time = 0f) {
		this.action = action;
		this.normalizedTime = normalizedTime;
		this.key = key;
		Time = time;
	}

	#region interface
	
	public string Key {
		get {
			return key;
		}
	}

	public float Time {
		get {
			return time;
		}
		// Values at or below Epsilon are ignored, so a zero-length clip leaves the time unchanged.
		set {
			if(value > Mathf.Epsilon)
				time = value * normalizedTime;
		}
	}
	
	/// <summary>
	/// The action runs at most once, however often Tick is called after the time runs out.
	/// </summary>
	public void Fire() {
		if(fired == false) {
			fired = true;
			if(action != null)
				action();
		}
	}
	
	/// <summary>
	/// Tick is meant to be called once per frame. It fires the action when the remaining time
	/// reaches zero, so a callback whose time was never set fires on the first tick.
	/// </summary>
	public void Tick() {
		time -= UnityEngine.Time.deltaTime;
		if(time <= 0f) {
			Fire();
		}
	}
	
	#endregion
	
	private System.Action action;
	private float time;
	private string key = null;
	
  public bool fired = false;
	private float normalizedTime = -1f;
}
