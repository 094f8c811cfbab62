/*
 * Reports its event type, with the entering collider's PlayerController, to the scene's
 * TutorialManager, then destroys its own object. A Destroy-type trigger also ends the tutorial.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class TutorialEventTrigger : MonoBehaviour
{
    #region Variables

    public TutorialEventType eventType;

    private TutorialManager tutorialManager;

    #endregion

    #region Methods

    public void Awake()
    {
        this.tutorialManager = FindObjectOfType<TutorialManager>();
    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
        if (this.eventType == TutorialEventType.Destroy)
        {
            tutorialManager.TutorialDestroy();
            Destroy(this.gameObject);
        }

        // GetComponent gives null when the entering object has no PlayerController.
        this.tutorialManager.OnTutorialEvent(this.eventType, other.GetComponent<PlayerController>());

        Destroy(this.gameObject);
    }

    #endregion
}
