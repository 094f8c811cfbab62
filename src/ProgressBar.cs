using UnityEngine;

public abstract class ProgressBar : MonoBehaviour
{
	#region Attributes
	
	public enum ProgressFillDirection
	{
		X, Y
	}
	
	/// <summary>
  /// The progress bar display direction.
  /// </summary>
  public ProgressFillDirection progressDirection; 
	
	/// <summary>
  /// The percent of progress for this bar.
  /// </summary>
	public float percent;
	
	/// <summary>
  /// The object that represents the progress fill object that will be resized to show progress.
  /// </summary>
	public GameObject progressFillObject;
	
	/// <summary>
  /// The complete scale for the <see cref="progressFillObject"/>
  /// </summary>
	protected float completeScale;
	
	/// <summary>
  /// Useful value determined at Awake where each integer increment of "1" is equal to the <see cref="progressFillObject"/>
  /// shown this progress float value. 
  /// </summary>
	protected float percentScaleIncrement;
	
	#endregion
	
	#region Lifecycle
	
	/// <summary>
	/// Reads the fill object's scale on the chosen axis as the full scale, so the fill must be
	/// authored at its complete size. For example, a scale of 2 gives an increment of 0.02 per
	/// percent.
	/// </summary>
	public virtual void Awake()
	{
		completeScale = (progressDirection == ProgressFillDirection.X)
			? progressFillObject.transform.localScale.x
		    : progressFillObject.transform.localScale.y;

		percentScaleIncrement = completeScale / 100;
		
		// Reset collapses the fill to zero right after the full scale is captured; doing it first
		// would leave completeScale at zero.
		Reset();
	}
	
	protected virtual void Update()
	{
		// only show the bar if there is actual progress.
		percent = GetCurrentPercentage();
		
		// At zero or below the scale is left as it is, so a bar that falls back to zero keeps its
		// last fill until Reset is called.
		if(percent > 0)
		{
			var v3 = progressFillObject.transform.localScale;
			
			if(progressDirection == ProgressFillDirection.X)
				v3.x = percent * percentScaleIncrement;
			else if(progressDirection == ProgressFillDirection.Y)
				v3.y = percent * percentScaleIncrement;
			
			progressFillObject.transform.localScale = v3;
		}
	}
	
	#endregion
	
	#region Helper Methods
	
	public virtual void Reset()
	{
		percent = 0f;
		
		var v3 = progressFillObject.transform.localScale;
		
		if(progressDirection == ProgressFillDirection.X)
			v3.x = 0f;
		else if(progressDirection == ProgressFillDirection.Y)
			v3.y = 0f;
		
		progressFillObject.transform.localScale = v3;
	}

	protected abstract float GetCurrentPercentage();

	#endregion
}
