/// <summary>
/// A progress bar that displays whatever value is assigned to percent.
/// </summary>
public class LoadingProgressBar : ProgressBar
{
	#region ProgressBar Overrides
	
	protected override float GetCurrentPercentage()
	{
		return percent;
	}
	
	#endregion
}
