/*
 * Scrolls an endless background made of two renderers that leapfrog each other. Moving right, once
 * the left piece falls more than 40 units behind the camera, it is moved to the right piece's far
 * side and the two swap roles. Moving left does the mirror image. Each frame the whole object also
 * moves by the camera's movement times parralaxAmount.
 */
using UnityEngine;

public class RepeatingParralaxLayer : MonoBehaviour
{
    public Renderer left;
    public Renderer right;

    public float parralaxAmount = 1;

    private Camera mainCam;

    private Vector3 prevCamPos;

    // Use this for initialization
    void Start()
    {
        mainCam = Camera.main;
        // Seeding the previous position here makes the first frame's movement zero.
        prevCamPos = mainCam.transform.position;
    }
    
    // Update is called once per frame
    void Update()
    {
        Vector3 deltaMovement = mainCam.transform.position - prevCamPos;

        if (deltaMovement.x > 0)
        {
            if (left.bounds.max.x < mainCam.transform.position.x - 40)
            {
                Renderer temp = left;
                // The new x is the right piece's pivot x plus its width. The pieces only line up
                // edge to edge when both have the same width and pivot offset.
                temp.transform.position = new Vector3(right.transform.position.x + right.bounds.size.x,
                                                      right.transform.position.y,
                                                      right.transform.position.z);

                left = right;
                right = temp;
            }
        }
        else if (deltaMovement.x < 0)
        {
            if (right.bounds.min.x > mainCam.transform.position.x + 40)
            {
                Renderer temp = right;
                temp.transform.position = new Vector3(left.transform.position.x - left.bounds.size.x,
                                                                        left.transform.position.y,
                                                                        left.transform.position.z);

                right = left;
                left = temp;
            }
        }

        // With parralaxAmount 1 the layer moves with the camera. At 0.5, a camera move of 2 moves
        // it by 1.
        transform.position += deltaMovement * parralaxAmount;
        // This is updated last, so each frame's movement covers only that frame.
        prevCamPos = mainCam.transform.position;
    }
}
