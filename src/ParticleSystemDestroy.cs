using UnityEngine;

/// <summary>
/// Removes the whole GameObject once its particle system has no live particles left.
/// </summary>
public class ParticleSystemDestroy : MonoBehaviour
{
    private ParticleSystem pSystem;

	// Use this for initialization
	protected void Awake () 
	{
		pSystem = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	protected void Update () 
	{
	    // Without a ParticleSystem on the object it is never destroyed.
	    if ( pSystem && !pSystem.IsAlive() )
	    {
	        Destroy( gameObject );
	    }
	}
}
