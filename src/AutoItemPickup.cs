/*
 * When a collider enters this trigger, an item whose referenced id is "milk" is sent flying to
 * this position at flySpeed; anything else is ignored.
 */
using Inventory;
using UnityEngine;

public class AutoItemPickup : MonoBehaviour
{
    [SerializeField]
    private float flySpeed = 0.2f;

    private void OnTriggerEnter(Collider other)
    {
        ItemObject otherItemObject = other.gameObject.GetComponent<ItemObject>();
        if (otherItemObject == null) return;
        if (!otherItemObject.referenceItem.id.Equals("milk")) return;

        otherItemObject.StartFlyToPlayer(this.transform.position, flySpeed);
    }
}
