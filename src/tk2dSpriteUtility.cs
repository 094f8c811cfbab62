/*
 * Fades a sprite's alpha in or out over a set time while keeping the RGB it had in Awake. Update
 * advances a timer, applies the eased amount as alpha, and stops after the duration passes.
 * Starting either fade resets the timer and cancels the other.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class tk2dSpriteUtility : MonoBehaviour
{
  private tk2dSprite cachedSprite;

  private Color initialColour;

  private bool fadingIn = false;
  private bool fadingOut = false;
  private float timer = 0.0f;
  private float duration = 0.0f;

  protected void Awake()
  {
    cachedSprite = GetComponent<tk2dSprite>();
    initialColour = cachedSprite.color;
  }

  protected void Update()
  {
    if (fadingOut == false && fadingIn == false)
      return;

    timer += Time.deltaTime;

    float amount = EasingUtility.QuadInOut(timer, duration);

    if (fadingIn == true)
    {
      // Alpha is replaced outright, so the sprite's starting alpha is not kept.
      cachedSprite.color = new Color(initialColour.r, initialColour.g, initialColour.b, amount);
    }
    else if (fadingOut == true)
    {
      cachedSprite.color = new Color(initialColour.r, initialColour.g, initialColour.b, 1.0f - amount);
    }

    // The fade stops only once the timer has passed the duration, so the last frame uses a time
    // slightly beyond it.
    if (timer > duration)
    {
      fadingOut = false;
      fadingIn = false;
    }

  }

  public void FadeOut(float time)
  {
    duration = time;
    timer = 0.0f;
    fadingOut = true;
    fadingIn = false;
  }

  public void FadeIn(float time)
  {
    duration = time;
    timer = 0.0f;
    fadingIn = true;
    fadingOut = false;
  }
}
