/*
 * A jewel pickup that, once collected, reports its type to the scene's jewel manager, plays a
 * stinger and any tutorial audio, spawns a particle effect, and then shrinks away before
 * destroying itself. CollectJewel triggers collection from code on behalf of the player. Update
 * only runs the shrink after OnCollected has set collected.
 */
using System.Collections.Generic;
using UnityEngine;

public class JewelCollectable : Collectable {
	public GameObject particleEffectPrefab;

	[HideInInspector]
	public JewelType jewelType;

	protected GameSceneJewelManager jewelManager;

	protected bool collected;
	protected float timer;
	protected float initialScale = 1;
	protected float destroyTime = 1;

	public override void Awake() {
		base.Awake();

		// The scene's jewel manager is looked up once here; OnCollected reports to it.
		jewelManager = FindObjectOfType<GameSceneJewelManager>();
	}

	public void CollectJewel(){
		this.OnCollected(FindObjectOfType<PlayerController>().gameObject);
	}

	protected void Update() {
		if (collected) {
			timer += Time.deltaTime;

			// Eases the scale from its size at collection down to 0 over destroyTime; scale then
			// stays at 0 until the frame on which timer passes destroyTime destroys the object.
			float scale = 0f;
			if (timer < destroyTime){
				scale = Mathf.Lerp(initialScale, 0, EasingUtility.QuadInOut(timer, destroyTime));
			}
			transform.localScale = new Vector3(scale, scale, scale);

			if (timer > destroyTime){
				Destroy(gameObject);
			}
		}
	}

	protected override void OnCollected(GameObject collectedBy){
		base.OnCollected(collectedBy);

		// The scale at collection is the start point of the shrink; only its x component is used,
		// for all three axes.
		initialScale = this.transform.localScale.x;

		// Removes the child named CollisionArea if there is one.
		Transform collisionTransform = transform.Find("CollisionArea");

		if (collisionTransform != null) {
			GameObject.Destroy(collisionTransform.gameObject);
		}

		jewelManager.CollectJewel(jewelType);
		PlayJewelStinger();

		if (GameSceneController.isTutorial) {
			if (TutorialManager.doFirstJewelCollect) {
				AudioManager.Play("tut_jewel_collected_group");
				TutorialManager.doFirstJewelCollect = false;
			} else {
				AudioManager.Play("tut_jewel_collected_3");
			}
		}

		// The effect spawns 2 units to the right of the jewel, at a fixed depth of -12.
		Vector3 particlePosition = transform.position + new Vector3(2, 0, 0);
		particlePosition.z = -12;

		Instantiate (particleEffectPrefab, particlePosition, Quaternion.identity);

		// Shortens the shrink to a quarter second.
		destroyTime = 0.25f;
		collected = true;
	}

	protected void PlayJewelStinger(){
		// Stops the music and passes the gem stinger the lowercase level name, true, and a
		// TimedAction that starts the inside level music after 0.7 seconds once hasBlockageFired
		// is set, or the outside music otherwise.
		AudioManager.Stop("music", false);

		List<object> args = new List<object>();
		args.Add(ApplicationModel.levelName.ToLower());
		args.Add(true);

		if (GameSceneController.hasBlockageFired == true){
			args.Add(new TimedAction(() => {
				GameSceneController.PlayLevelMusic("inside_music");
			}, 0.7f));
		}
		else {
			args.Add(new TimedAction(() => {
				GameSceneController.PlayLevelMusic("outside_music");
			}, 0.7f));
		}

		AudioManager.Play("gem_stinger", 10, args.ToArray());
	}

	public void Destroy(){
		GameObject.Destroy(this.gameObject);
	}
}
