/*
 * Draws debug points as pooled UI objects. DrawPoint reuses an inactive object from the queue, or
 * instantiates pointPrefab when the queue is empty. It places the object at a screen point under
 * the singleton's transform, colours and sizes its child Image, and records it in the list.
 * OnRenderObject then deactivates every listed object and returns it to the queue, so a point
 * lasts only until the next render callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Drawer : SingletonMono<Drawer> {

    public GameObject pointPrefab;

    Queue<GameObject> queue;

    List<GameObject> list;

    void Awake() {
        queue = new Queue<GameObject>();
        list = new List<GameObject>();
    }

    //debug drawer

    void OnRenderObject() {
        foreach (GameObject go in list) {
            go.SetActive(false);
            queue.Enqueue(go);
        }
        list.Clear();
    }

    public static void DrawPoint(Vector3 position, Color color, float diameter) {
        // Converts the world position to screen space through Camera.main and drops the depth
        // component.
        DrawPoint((Vector2)Camera.main.WorldToScreenPoint(position), color, diameter);
    }

    public static void DrawPoint(Vector2 screenPoint, Color color, float diameter) {
        GameObject go;
        if (Instance.queue.Count > 0) {
            go = Instance.queue.Dequeue();
        }
        else {
            go = Instantiate(Instance.pointPrefab);
        }

        go.transform.position = screenPoint;
        go.SetActive(true);
        go.transform.SetParent(Instance.transform, false);

        Image img = go.GetComponentInChildren<Image>();
        img.color = color;
        img.rectTransform.sizeDelta = new Vector2(diameter, diameter);

        Instance.list.Add(go);

    }
}
