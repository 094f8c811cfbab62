/*
 * Gives each jewel spawned in the scene a type and records which types the player collects. Awake
 * fills jewelsToCollect from the profile's spawnable types and shuffles it once. Each CreateJewel
 * call then builds a jewel object from the next entry, and that object's trigger child calls back
 * to collect it. CollectJewel appends to collectedJewels, and the scene controller reads that list
 * at level end.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSceneJewelManager : MonoBehaviour 
{

    /*** Public Variables ***/
    
    [HideInInspector]
    public List<JewelType> jewelsToCollect;
    [HideInInspector]
    public List<JewelType> collectedJewels;
    
    public GameObject jewelParticlePrefab;
    public GameObject jewelConstantParticlePrefab;

    // Per scene spawn index for jewels.
    private int jewelSpawnIndex;

    /*** Unity Messages ***/

    public void Awake ()
    {
        jewelsToCollect = new List<JewelType>();
        jewelsToCollect.AddRange(ProfileManager.ActiveProfile.SpawnableJewels());
        // Shuffled once per scene, so the order in which jewel types appear changes from play to
        // play.
        Utility.Shuffle<JewelType>(jewelsToCollect);
        collectedJewels = new List<JewelType>();
    }

    /*** Methods ***/

    public GameObject CreateJewel(Vector3 position)
    {
        GameObject jewelObject = new GameObject ("Jewel");

        jewelObject.transform.position = position;
        jewelObject.layer = LayerMask.NameToLayer("Collidable");
        SpriteRenderer spriteRenderer = jewelObject.AddComponent<SpriteRenderer> ();
        // Successive calls take successive shuffled entries: the first jewel uses entry 0, the
        // second entry 1, and so on.
        JewelType currentJewelType = jewelsToCollect [jewelSpawnIndex];
        spriteRenderer.sprite = currentJewelType.jewelGameSprite;
        jewelObject.AddComponent<CircleCollider2D>();

        JewelCollectable jewelCollectable = jewelObject.AddComponent<JewelCollectable> ();
        jewelCollectable.particleEffectPrefab = jewelParticlePrefab;
        jewelCollectable.jewelType = currentJewelType;

        GameObject jewelConstantParticleObject = Instantiate (jewelConstantParticlePrefab);
        jewelConstantParticleObject.transform.SetParent (jewelObject.transform);
        // Vector3.back is (0, 0, -1), so the particles sit one unit toward -z from the jewel.
        jewelConstantParticleObject.transform.localPosition = Vector3.back;

        jewelSpawnIndex++;

        // Set up collision area
        GameObject collisionArea = new GameObject("CollisionArea");
        collisionArea.transform.SetParent(jewelObject.transform);
        // A thin strip 2 units along +x from the jewel, scaled 100 units tall, so crossing that x
        // position fires it at any height.
        collisionArea.transform.localPosition = new Vector3(2f, 0f, 0f);

        BoxCollider2D collisionBoxCollider = collisionArea.AddComponent <BoxCollider2D>();
        collisionBoxCollider.transform.localScale = new Vector3(0.1f, 100.0f, 0.1f);
        collisionBoxCollider.isTrigger = true;

        MoveTrigger jewelCollisionTrigger = collisionArea.AddComponent<MoveTrigger>();
        jewelCollisionTrigger.completeAction = jewelCollectable.CollectJewel;

        // The jewel counts as collected when the player reaches it (JewelCollectable.OnCollected).
        return jewelObject;
    }

    public void CollectJewel (JewelType jewelType)
    {
        collectedJewels.Add (jewelType);
    }

    public bool DidCollectAllJewels ()
    {
        // Only the counts are compared: 3 types to collect and 3 entries collected gives true,
        // whichever entries they are.
        return collectedJewels.Count == jewelsToCollect.Count;
    }
}
