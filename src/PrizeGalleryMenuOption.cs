/*
 * A touchable pillow that bobs up and down around its starting local position, shows a prize
 * sprite, and reports taps to the gallery controller. OnTouchBegin records where a touch starts,
 * and OnTouchEnd treats a small movement as a tap and asks the controller to enlarge this prize.
 * SetPrizeSelected switches the collider and tassel animations together, and SetAllowFloating
 * pauses or resumes the bobbing.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class PrizeGalleryMenuOption : BaseTouchReceiver
{
  public tk2dSprite pillowSprite;
  
  private Vector3 initalFloatPos;
  private float cosineCounter = 0.0f;
  private float speed = 0.0f;
  private readonly string[] pillowSpriteNames = {"ss_galleryPillow", "ss_galleryPillow_02", "ss_galleryPillow_03"};
  private GameObject item;
  private Collider2D cachedCollider;
  private GallerySceneController sceneController;

  private Vector3 touchStartPos;

  private Animator[] tassleAnimators;

  private bool allowFloatMovement = true;

  protected void Start()
  {
    sceneController = FindObjectOfType<GallerySceneController>();
    initalFloatPos = transform.localPosition;
    // The random phase and rate keep the pillows from bobbing in step.
    cosineCounter = Random.Range(0.0f, 10.0f);
    speed = Random.Range(1.25f, 2.0f);
    tassleAnimators = this.GetComponentsInChildren<Animator>();

    // The collider starts disabled. It is re-enabled by SetPrizeSelected(false) or directly by the
    // gallery controller.
    if (cachedCollider == null)
    {
      cachedCollider = GetComponent<Collider2D>();
      cachedCollider.enabled = false;
    }
  }

  public void SetAllowFloating(bool allowFloating, bool resetCounter = true)
  {
    if (resetCounter == true)
    {
      cosineCounter = 0.0f;
      transform.localPosition = initalFloatPos;
    }

    allowFloatMovement = allowFloating;
  }

  public void SetPillowIndex(int index)
  {
    // The modulo cycles the three pillow names, so index 4 uses the second one.
    pillowSprite.spriteId = pillowSprite.GetSpriteIdByName(pillowSpriteNames[index % pillowSpriteNames.Length]);
  }

  protected void Update()
  {
    if (allowFloatMovement == false)
      return;

    cosineCounter += Time.deltaTime * speed;
    // The offset is 1 - cos, which ranges from 0 to 2. Halved, it lowers the pillow by 0 to 1, and
    // a counter of 0 sits at the rest position.
    float offset = 2.0f - (Mathf.Cos(cosineCounter) + 1.0f);
    Vector3 pos = initalFloatPos;
    pos.y -= offset * 0.5f;
    transform.localPosition = pos;


  }

  public void SetPrizeIndex(int index)
  {
    // This requires a child named "Item". It must run before ShowPrize, which activates that
    // child.
    item = transform.FindChild("Item").gameObject;
    if (!item.GetComponent<tk2dSprite>().SetSprite(PrizeOrder.GetPrizeSpriteName(index)))
    {
      Debug.Log("Failed to load: ss_puzzlebox_prize_" + index.ToString("000"));
      item.GetComponent<tk2dSprite>().SetSprite("ss_puzzlebox_prize_004");
    }
  }

  public void ShowPrize()
  {
    if (cachedCollider == null)
      cachedCollider = GetComponent<Collider2D>();
    item.SetActive(true);
  }

  public override void OnTouchBegin(TouchData touch)
  {
    touchStartPos = touch.position;
  }

  public override void OnTouchEnd(TouchData touch)
  {
    Vector3 dist = touch.position - touchStartPos;

    // A tap means under 10% of screen height on both axes. On a 1080-pixel screen, that is less
    // than 108 pixels each way.
    if (Mathf.Abs(dist.x) < Screen.height * 0.1f && Mathf.Abs(dist.y) < Screen.height * 0.1f)
    {
      sceneController.EmbiggenPrize(this);
    }
  }

  public void SetPrizeSelected(bool selected)
  {
    // Selecting disables the collider and freezes the tassels at animation speed 0. Deselecting
    // restores both.
    cachedCollider.enabled = !selected;

    float animSpeed = 1.0f;

    
    if(selected)
      animSpeed = 0.0f;
    else
      animSpeed = 1.0f;
    

    for(int i = 0; i < tassleAnimators.Length; i++)
    {
      tassleAnimators[i].speed = animSpeed;
    }
  }
}
