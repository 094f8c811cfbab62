/*
 * Each LateUpdate makes this object follow the first non-null target that is active in the
 * hierarchy, copying its position, rotation and scale with configurable offsets. An optional
 * offset transform adds a negated, scaled position together with its own rotation and scale. An
 * optional pivot transform makes the rotation turn around that pivot. When no target is active,
 * nothing changes that frame.
 */
using System.Linq;
using UnityEngine;

public class TrackActiveTransform : MonoBehaviour
{
	public Transform trackOffsetTransform;
	public Transform trackRotationPivotTransform;
	public Transform trackScaleTransform;
	public Transform[] targetTransforms;
	
	public bool overrideRotationWithOffset;
	public bool overrideScaleWithOffset;
	
	public Vector3 positionOffset = Vector3.zero;
	public Vector3 rotationOffset = Vector3.zero;
	public Vector3 scaleOffset = Vector3.one;
	
	public bool invertRotationAxisZ;
	
	public bool EnableTransformTracking
	{
		get{ return _trackTargetTransform;}
		set{ _trackTargetTransform = value;}
	}
	
	protected Transform cachedTransform;
	protected bool _trackTargetTransform = true;
	protected Vector3 baseScale = Vector3.zero;
	
	public void Start()
	{
		cachedTransform = this.transform;
		// overrideScaleWithOffset restores this scale from Start, taking only the signs from the
		// tracked scale.
		baseScale = cachedTransform.localScale;
	}
	
	public void LateUpdate()
	{
		if(_trackTargetTransform && targetTransforms.Length > 0)
		{
			var target = targetTransforms
				.Where(t => t != null && t.gameObject.activeInHierarchy)
				.FirstOrDefault();
			
			if(target == null)
				return;
			
			var translateOffset = Vector3.zero;
			var rotateOffset = Vector3.zero;
			var scaleOffset = Vector3.one;
			
			if(trackOffsetTransform != null)
			{
				// The offset transform's local position is scaled by this object's own scale and
				// then negated, so a local (1, 0, 0) at scale 2 moves this object by (-2, 0, 0).
				translateOffset = -Vector3.Scale(trackOffsetTransform.localPosition, cachedTransform.localScale);
				
				rotateOffset = trackOffsetTransform.localRotation.eulerAngles;
				scaleOffset = trackOffsetTransform.localScale;
			}
			
			cachedTransform.position = target.position + translateOffset + positionOffset;
			
			if(overrideRotationWithOffset)
			{
				cachedTransform.rotation = 
					Quaternion.Euler(rotateOffset) *
					Quaternion.Euler(rotationOffset);
			}
			else
			{
				var rot = target.rotation.eulerAngles + rotateOffset + rotationOffset;
				
				if(invertRotationAxisZ)
					rot.z = -rot.z;
				
				if(trackRotationPivotTransform != null)
				{
					cachedTransform.position = Vector3.zero;
					
					var diffPosition = trackRotationPivotTransform.position - cachedTransform.position;
					cachedTransform.rotation = Quaternion.Euler(rot);
					// The offset turns by the new rotation's angle about z, in degrees.
					var rotatedDiff = Quaternion.AngleAxis(cachedTransform.rotation.eulerAngles.z, Vector3.forward) * diffPosition;
					
					cachedTransform.position = target.position + positionOffset - rotatedDiff;
				}
				else
				{
					cachedTransform.rotation = Quaternion.Euler(rot);
				}
			}

			// When no scale transform is given, the first target found is stored here and kept for
			// later frames, even if another target becomes active.
			if(trackScaleTransform == null)
				trackScaleTransform = target;

			var scale = trackScaleTransform.localScale;
			cachedTransform.localScale = Vector3.Scale(scale, scaleOffset);

			if(overrideScaleWithOffset)
			{
				var overScale = baseScale;
				
				// Only the sign comes from the tracked scale: base (2, 2, 1) with tracked (-0.5,
				// 1, 1) gives (-2, 2, 1) before both offsets are applied.
				overScale.x = scale.x < 0 ? -Mathf.Abs(overScale.x) : Mathf.Abs(overScale.x); 
				overScale.y = scale.y < 0 ? -Mathf.Abs(overScale.y) : Mathf.Abs(overScale.y); 
				overScale.z = scale.z < 0 ? -Mathf.Abs(overScale.z) : Mathf.Abs(overScale.z);
				
				cachedTransform.localScale = 
					Vector3.Scale(Vector3.Scale(overScale, scaleOffset), this.scaleOffset);
			}
		}
	}
}
