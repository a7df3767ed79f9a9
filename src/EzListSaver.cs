/*
 * A lazily created, persistent singleton that queues GameObjects for UIScrollLists. AddToList
 * parks each object at x 10000 and enqueues it. Update then drains the whole queue each frame in
 * first-in order, calling AddItem and skipping entries whose object or list has been destroyed.
 * IsDone reports an empty queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class EzListSaver : MonoBehaviour
{

    private static EzListSaver _instance = null;
    private static EzListSaver Instance
    {
        get
        {
            // The first access anywhere creates the host object; Awake then keeps it across scene
            // loads.
            if (_instance == null)
                _instance = new GameObject("EzListSaver").AddComponent<EzListSaver>();
            return _instance;
        }
    }

    public static bool IsDone { get { return (Instance._pending_objects.Count == 0); } }

    private class list_entry
    {
        public GameObject gameObject;
        public UIScrollList targetList;

        public list_entry(GameObject go, UIScrollList tl)
        {
            gameObject = go;
            targetList = tl;
        }
    }

    private List<list_entry> _pending_objects = new List<list_entry>();

    public static void AddToList(UIScrollList target_list, GameObject gameObject)
    {
        if (gameObject != null && target_list != null)
        {
            gameObject.transform.position = new Vector3(10000, 0, 0);
            Instance._pending_objects.Add(new list_entry(gameObject, target_list));
        }
    }

	void Awake ()
    {
        DontDestroyOnLoad(gameObject);
	}

    void Update()
    {
        // Drains every pending entry within this one frame.
        while (!IsDone)
            ProcessObject();
    }

    void ProcessObject()
    {
        if (_pending_objects.Count > 0)
        {
            list_entry go = _pending_objects[0];
            if (go != null && go.gameObject != null && go.targetList != null)
                go.targetList.AddItem(go.gameObject);
            _pending_objects.RemoveAt(0);
        }
    }
}
