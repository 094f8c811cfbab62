/*
 * Each frame this keeps the object's x at the main camera's x plus offset, leaving y and z
 * unchanged.
 */
using UnityEngine;

public class SunPosition : MonoBehaviour
{
  protected Transform cameraTransform;
  public float offset = 10.0f;

  protected void Awake()
  {
    cameraTransform = Camera.main.transform;
  }
  
  protected void Update ()
  {
    Vector3 pos = transform.position;
    pos.x = cameraTransform.position.x + offset;
    transform.position = pos;
	}
}
