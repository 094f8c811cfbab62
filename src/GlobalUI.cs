/*
 * Instantiates each UI prefab under this object and binds its keyed elements to click events.
 * Canvases are switched to camera space on renderCamera, which falls back to the main camera. Each
 * GlobalUIElementKey is matched by key against eventList. Buttons get a listener that invokes the
 * matching UnityEvent, while UISendMessageOnClick components are pointed at this object so
 * OnUIClicked can look the key up when clicked. Keys with no match go to defaultOnClickEvent
 * unless allowAttachToDefaultEvent is false.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class GlobalUIEvent
{
    public string eventId;
    public UnityEvent onClick;
}

public class GlobalUI : MonoBehaviour
{
    public Camera renderCamera;
    public GameObject[]  uiPrefabs;

    [Header("Default event for unattached elements")]
    public UnityEvent defaultOnClickEvent;

    [SerializeField]
    public List<GlobalUIEvent> eventList = new List<GlobalUIEvent>();

    public void Awake()
    {
        if (renderCamera == null)
        {
            renderCamera = Camera.main;
        }
        
        for (int n = 0; n < uiPrefabs.Length; ++n)
        {
            var tempUI = Instantiate(uiPrefabs[n]);
            // worldPositionStays true keeps the prefab's world placement when parenting.
            tempUI.transform.SetParent(transform, true);

            Canvas uiCanvas = tempUI.GetComponent<Canvas>();
            if (uiCanvas != null)
            {
                uiCanvas.renderMode = RenderMode.ScreenSpaceCamera;
                uiCanvas.worldCamera = renderCamera;
                // The canvas is drawn one unit in front of renderCamera.
                uiCanvas.planeDistance = 1f;
            }

            GlobalUIElementKey[] keyObjects = tempUI.GetComponentsInChildren<GlobalUIElementKey>();
            foreach (GlobalUIElementKey key in keyObjects)
            {
                bool foundEvent = false;
                // Every matching entry is attached, so duplicate eventIds each add a listener and
                // all of them fire on one click.
                foreach (GlobalUIEvent eventItem in eventList)
                {
                    if (eventItem.eventId == key.key)
                    {
                        Debug.Log("Attaching object " + key.gameObject.name + " with key '" + key.key + "' to event with key '" + eventItem.eventId + "'");

                        foundEvent = true;
                        if (key.GetComponent<Button>())
                        {
                            UnityEvent capturedEvent = eventItem.onClick;
                            key.GetComponent<Button>().onClick.AddListener(() => 
                            { 
                                capturedEvent.Invoke(); 
                            });
                        }
                        else if (key.GetComponent<UISendMessageOnClick>())
                        {
                            // Click handling is left to OnUIClicked by message name instead of a
                            // listener.
                            UISendMessageOnClick script = key.GetComponent<UISendMessageOnClick>();
                            script.receiver = this.gameObject;
                            script.message = "OnUIClicked";
                        }
                        else
                        {
                            Debug.LogWarning("GlobalUI: " + key.gameObject.name + " has no supported button components - could not attach event.");
                        }
                    }
                }
                // Unmatched keys are attached only when allowed; otherwise this code gives the
                // element no handler.
                if (!foundEvent && key.allowAttachToDefaultEvent)
                {
                    Debug.Log("Attaching object " + key.gameObject.name + " with unmatched key '" + key.key + "' to default event");

                    if (key.GetComponent<Button>())
                    {
                        key.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            defaultOnClickEvent.Invoke();
                        });
                    }
                    else if (key.GetComponent<UISendMessageOnClick>())
                    {
                        UISendMessageOnClick script = key.GetComponent<UISendMessageOnClick>();
                        script.receiver = this.gameObject;
                        script.message = "OnUIClickedDefault";
                    }
                    else
                    {
                        Debug.LogWarning("GlobalUI: " + key.gameObject.name + " has no supported button components - could not attach default event.");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Receives the clicked object, which must carry a GlobalUIElementKey, and invokes every
    /// eventList entry whose id equals its key.
    /// </summary>
    protected void OnUIClicked(GameObject sender)
    {
        string keyValue = sender.GetComponent<GlobalUIElementKey>().key;
        for (int i = 0; i < eventList.Count; ++i)
        {
            if (eventList[i].eventId == keyValue)
            {
                eventList[i].onClick.Invoke();
            }
        }
    }

    protected void OnUIClickedDefault(GameObject sender)
    {
        defaultOnClickEvent.Invoke();
    }
}
