/*
 * Moves a mouth sprite so it follows one named part of a baked GAF clip. It plays a lip-flap
 * animation while the character's audio source is playing and an idle animation otherwise.
 */
using UnityEngine;
using GAF.Objects;
using GAF.Core;

public class LipFlapController : MonoBehaviour
{
	public string partName;
	
	public GAFBakedMovieClip bakedMovieClip;
	public AudioSource characterAudioSource;
	
	private tk2dSpriteAnimator lipFlapAnim;
	
	private GAFBakedObject transformObject;
	
	void Awake ()
	{
		lipFlapAnim = GetComponent<tk2dSpriteAnimator>();
		SetTransformObject();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Play is called only when the wanted clip differs from the current one, so a running clip
		// is not restarted every frame.
		if (!lipFlapAnim.CurrentClip.name.Equals("LipFlap")
		    && characterAudioSource.isPlaying)
		{
			lipFlapAnim.Play("LipFlap");
		}
		else if (!lipFlapAnim.CurrentClip.name.Equals("Idle")
		         && !characterAudioSource.isPlaying)
		{
			lipFlapAnim.Play("Idle");
		}
		
		// The part's offset is scaled by 0.01 and by the clip's scale, with y negated. For
		// example, a clip at (1, 2) with scale 1 and a part at (50, 30) gives (1.5, 1.7), and z is
		// kept.
		transform.localPosition = new Vector3(bakedMovieClip.transform.localPosition.x + transformObject.currentState.localPosition.x * 0.01f * bakedMovieClip.transform.localScale.x,
		                                      bakedMovieClip.transform.localPosition.y + -transformObject.currentState.localPosition.y * 0.01f * bakedMovieClip.transform.localScale.y,
		                                      transform.localPosition.z);
	
		transform.localRotation = Quaternion.Euler(bakedMovieClip.transform.localRotation.eulerAngles
		                                           + transformObject.currentState.rotation.eulerAngles);
	}
	
	public void SetTransformObject(string partName)
	{
		this.partName = partName;
		SetTransformObject();
	}
	
	/// <summary>
	/// Looks the part up by partName in the baked clip; calling this after partName changes
	/// re-targets the mouth.
	/// </summary>
	public void SetTransformObject()
	{
		transformObject = (GAFBakedObject)this.bakedMovieClip.getObject(bakedMovieClip.partNameToObjectID(partName));
	}
}
