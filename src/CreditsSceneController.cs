/*
 * Scrolls the credits upward after a two second delay, easing the speed down near the start and
 * the end, and stops once the last credit reaches the middle of the view. Two seconds after
 * stopping it calls the same back handler the player can trigger, so the automatic exit and a
 * manual back press share one guarded path.
 */
using UnityEngine;

public class CreditsSceneController : SceneController
{
  public float scrollSpeed = 10.0f;
  public float speedUpDistance = 2.0f;
  public Transform creditsTransform;
  public Transform lastCredit;

  private bool scrolling;
  private float startPosition;
  private float endPosition;
  private float duration;
  private float timer;

  private float initialDepth;
  
  public override void Start()
  {
    base.Start();

    initialDepth = creditsTransform.position.z;

    startPosition = creditsTransform.position.y;
    endPosition = startPosition - lastCredit.position.y;
    duration = Mathf.Abs(startPosition - endPosition) / scrollSpeed;

    Utility.PerformAction(this, 2.0f, StartScrolling);

    this.allowBackpress = true;
  }

  public override void Update()
  {
    base.Update();

    if (this.scrolling == true)
    {
      // Scrolling continues while the last credit is still below y -0.1. Once it gets there,
      // scrolling stops and the exit is scheduled.
      if (lastCredit.position.y < -0.1f)
      {
        float newSpeed = scrollSpeed;
        if(creditsTransform.position.y < speedUpDistance)
        {
          // This eases in while the container is below speedUpDistance. With speed 10 and distance
          // 2, y 0.5 gives 10 * 0.25 = 2.5. The 0.01 floor keeps it moving at 0.1 when y is zero
          // or negative.
          newSpeed = scrollSpeed * Mathf.Clamp(creditsTransform.position.y / speedUpDistance, 0.01f, 1.0f);
        }
        else if(Mathf.Abs(lastCredit.position.y) < speedUpDistance)
        {
          // The same easing applies as the last credit nears zero. A last credit at y -1 gives 10
          // * 0.5 = 5.
          newSpeed = scrollSpeed * Mathf.Clamp(Mathf.Abs(lastCredit.position.y) / speedUpDistance, 0.01f, 1.0f);
        }
        
        // X is pinned to 0 and z is restored to the depth captured in Start.
        creditsTransform.position = new Vector3(0, creditsTransform.position.y + (newSpeed * Time.deltaTime), initialDepth);
      }
      else
      {
        this.scrolling = false;
        Utility.PerformAction(this, 2.0f, OnBackButtonPressed); //return to main menu after wait
      }
    }
  }

  /// <summary>
  /// Override back button behaviour to return to the previous scene, or profile select if there is none.
  /// </summary>
  public override void OnBackButtonPressed()
  {
    if(allowBackpress == false)
      return;

    // Cleared before loading so a manual press and the delayed call from Update cannot both load a
    // scene.
    allowBackpress = false;

    touchController.enabled = false;
    
    string scene = string.IsNullOrEmpty(SceneManager.PreviousScene) ? "ProfileSelectScene" : SceneManager.PreviousScene;    
    SceneManager.LoadSceneWithLocale(scene);
  }

  public void StartScrolling()
  {
    this.scrolling = true;
  }
}
