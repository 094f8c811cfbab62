using UnityEngine;

/// <summary>
/// Base of the things the player picks up. A trigger contact with the player collects it once;
/// subclasses can also collect directly. CollectedEvent is raised while the object still exists.
/// </summary>
public class Collectable : MonoBehaviour
{
	public event System.Action CollectedEvent;

	private bool collectedByContact;

	public virtual void Awake()
	{
		collectedByContact = false;
	}

	protected virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (collectedByContact || other.GetComponent<PlayerController>() == null)
			return;

		collectedByContact = true;
		OnCollected(other.gameObject);
	}

	/// <summary>
	/// Subclasses call this first and only then remove the object, so listeners still count it.
	/// </summary>
	protected virtual void OnCollected(GameObject collectedBy)
	{
		if (CollectedEvent != null)
			CollectedEvent();
	}
}
