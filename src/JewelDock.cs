/*
 * Builds a centred horizontal row of dock slots, one per entry in the jewel type array, and fills
 * a slot with a jewel when a matching entry is found in the collected list. It can later replay
 * those jewels appearing one by one as a payoff. CreateJewelDockSlots has to run first, because it
 * creates currentDockSlots, which ClearDock, PulseJewels and both payoff methods read.
 * PrepareJewelPayOff hides the held jewels and counts them. PlayJewelPayOff then tweens them back
 * in with staggered delays. Each finished tween raises payOffCount until it reaches that count,
 * which fires the stored callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class JewelDock : MonoBehaviour {
	
	public float spacing;
	public float verticalOffset;
    public float minimumSpacing = 2.5f;
    public float maxiumumSpacing = 2.5f;
    public float minimumScale = 1f;
    public float maximumScale = 1.25f;
    public int maximumJewels = 6;
    public bool varySpacingAndScale;
	
    public ParticleSystem jewelAppearParticles;
    protected List<JewelDockSlot> currentDockSlots;

    public void CreateJewelDockSlots (JewelType[] jewelSlotTypes, List<JewelType> collectedJewels, bool allowInteraction = true) {
        currentDockSlots = new List<JewelDockSlot>();

        for (int i = 0; i < jewelSlotTypes.Length; i++) {
            GameObject dockPieceIns = new GameObject("JewelDockSlot");
            dockPieceIns.transform.parent = transform;
            dockPieceIns.transform.localPosition = Vector3.zero;
            dockPieceIns.transform.localScale = Vector3.one;
            dockPieceIns.transform.localRotation = Quaternion.identity;

            JewelDockSlot jewelDockPieceDef = dockPieceIns.AddComponent<JewelDockSlot>();

            bool hasJewelInDock = false;
            // Each match removes one entry from the caller's list, so two slots of the same type
            // need two collected entries. The break is required because the foreach cannot
            // continue after the list has been modified. Matching uses JewelType's ==, which
            // compares only the id.
            foreach (JewelType jewelType in collectedJewels) {
                if (jewelType == jewelSlotTypes[i]) {
                    hasJewelInDock = true;
                    collectedJewels.Remove(jewelType);
                    break;
                }
            }

            jewelDockPieceDef.SpawnWithType(jewelSlotTypes[i], hasJewelInDock);					// If the dock piece is in the persistent dock, instantiate a jewel
            Utility.SetLayerRecursive(dockPieceIns, "UI");
            currentDockSlots.Add(jewelDockPieceDef);
        }

        float scale = 1;
        if (varySpacingAndScale) {
            // The factor is 1 minus the fraction of maximumJewels in use. For example, 3 slots out
            // of 6 gives 0.5, so scale becomes 1.125 with the default bounds, while spacing stays
            // 2.5 because both spacing bounds default to 2.5. More slots than maximumJewels gives
            // a negative factor, which Mathf.Lerp clamps to the minimum.
            spacing = Mathf.Lerp(minimumSpacing, maxiumumSpacing, 1 - ((float)currentDockSlots.Count / maximumJewels));
            scale = Mathf.Lerp(minimumScale, maximumScale, 1 - ((float)currentDockSlots.Count / maximumJewels));
        }

        // Half the row's width, subtracted so the row centres on the dock. With 3 slots and
        // spacing 2.5 it is 2.5, giving x positions of -2.5, 0 and 2.5.
        float middlePos = (currentDockSlots.Count - 1) * spacing * 0.5f;
        for (int i = 0; i < currentDockSlots.Count; i++) {
            currentDockSlots[i].transform.localPosition = new Vector3(i * spacing - middlePos, verticalOffset, -1);
            if (varySpacingAndScale) {
                currentDockSlots[i].transform.localScale = new Vector3(scale, scale, scale);
            }
            if(allowInteraction) {
                currentDockSlots[i].AllowInteraction();
            }
        }
	}
	
	public void ClearDock() {
		for (int i = 0; i < currentDockSlots.Count; i++) {
			Destroy(currentDockSlots[i].gameObject);
		}
		currentDockSlots.Clear();
	}
	
	/// <summary>
	/// Each slot pulses twice, up to 1.2 and back to the scale it had when this was called. The
	/// four tweens are chained by their delays of 0, 0.55, 1.10 and 1.65 seconds, each lasting 0.5
	/// seconds.
	/// </summary>
	public void PulseJewels() {
		Vector3 initialScale = new Vector3(1, 1, 1);
		for (int i = 0; i < currentDockSlots.Count; i++) {
			initialScale = currentDockSlots[i].transform.localScale;
			iTween.ScaleTo(currentDockSlots[i].gameObject, iTween.Hash("scale", Vector3.one * 1.2f, "time", 0.5f));
			iTween.ScaleTo(currentDockSlots[i].gameObject, iTween.Hash("scale", initialScale, "time", 0.5f, "delay", 0.55f));
			iTween.ScaleTo(currentDockSlots[i].gameObject, iTween.Hash("scale", Vector3.one * 1.2f, "time", 0.5f, "delay", 1.10f));
			iTween.ScaleTo(currentDockSlots[i].gameObject, iTween.Hash("scale", initialScale, "time", 0.5f, "delay", 1.65f));
		}
	}

    /// <summary>
    /// payOffNumber is the number of held jewels counted in PrepareJewelPayOff, and payOffCount is
    /// how many of their appear tweens have finished so far.
    /// </summary>
    private int payOffCount;
    private int payOffNumber;
    private Action onJewelPayoffComplete;

    /// <summary>
    /// Call this before PlayJewelPayOff, since it resets both counters and sets the completion
    /// threshold. Child 0 of a holding slot is the jewel object that JewelDockSlot creates, and it
    /// is hidden here by zero scale.
    /// </summary>
    public void PrepareJewelPayOff()
    {
        payOffCount = 0;
        payOffNumber = 0;
        for (int i = 0; i < currentDockSlots.Count; i++) {
            if (currentDockSlots[i].isHoldingJewel) {
                currentDockSlots[i].GetComponent<SpriteRenderer>().enabled = true;
                currentDockSlots[i].transform.GetChild(0).localScale = Vector3.zero;
                payOffNumber++;                
            }
        }
    }

	
	public void PlayJewelPayOff(Action onComplete = null) {
        onJewelPayoffComplete = onComplete;
        float delay = 0.25f;
        // With no held jewels no tween would ever report completion, so OnJewelPayOffComplete is
        // handed to Utility.PerformAction with the 0.25 second delay instead.
        if (payOffNumber <= 0)
        {
            Utility.PerformAction(this, delay, OnJewelPayOffComplete, string.Empty);
        }
        for (int i = 0; i < currentDockSlots.Count; i++) {
            if (currentDockSlots[i].isHoldingJewel) {      
               currentDockSlots[i].GetComponent<SpriteRenderer>().enabled = true;
               currentDockSlots[i].transform.GetChild(0).localScale = Vector3.zero;
               // Jewels start appearing at 0.25, 0.75, 1.25 seconds and so on. The dock itself is
               // the callback target, so iTween finds the private handlers below by name and
               // passes the slot's local position to the start handler.
               iTween.ScaleTo(currentDockSlots[i].transform.GetChild(0).gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", delay, "easetype", iTween.EaseType.easeOutBack,
                    "onstarttarget", gameObject, "onstart", "OnSingleJewelPayOffStart", "onstartparams", currentDockSlots[i].transform.localPosition,
                    "oncompletetarget", gameObject, "oncomplete", "OnSingleJewelPayOffComplete"));
               
               delay += 0.5f;
            }
	    }
	}


    private void OnSingleJewelPayOffStart(object position) {
        jewelAppearParticles.transform.localPosition = (Vector3)position;
        jewelAppearParticles.Emit(80);
        AudioManager.Play("jewel_appears_group");
    }
    private void OnSingleJewelPayOffComplete() {
        payOffCount++;
        // The stored callback runs once the last counted jewel has finished scaling in.
        if (payOffCount >= payOffNumber) {
            OnJewelPayOffComplete();
        }
    }
    private void OnJewelPayOffComplete() {
        if (onJewelPayoffComplete != null) {
            onJewelPayoffComplete();
        }
    }
}
