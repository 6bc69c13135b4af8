/*
 * Icon that slides up into view and, when clicked, triggers its linked room object's interaction.
 * show drops the icon 150 units below its current spot, and the moveUp coroutine brings it back at
 * 500 units per second. A click sends action to the component named by the linked object's
 * RoomObject.
 */
using UnityEngine;
using System.Collections;

public class ObjectIcon : MonoBehaviour {
    [HideInInspector]
    public GameObject linkedItem;
    private Vector3 showPosition;
    private bool isShowed;

    private void Start() {
        GetComponent<tk2dUIItem>().OnClick += iconPressed;
    }

    public void show() {
        if (isShowed) return;

        showPosition = transform.position;
        transform.position += new Vector3(0, -150, 0);
        StopCoroutine("moveUp");
        StartCoroutine("moveUp");
    }

    IEnumerator moveUp() {
        // isShowed becomes true only once the icon is back at its start height.
        while (transform.position.y < showPosition.y) {
            transform.position = Vector3.MoveTowards(transform.position, showPosition, Time.deltaTime * 500);
            yield return Time.deltaTime;
        }
        isShowed = true;
    }

    private void iconPressed() {
        linkedItem.GetComponent(linkedItem.GetComponent<RoomObject>().interactiveComponentClass).SendMessage("action");
    }
}
