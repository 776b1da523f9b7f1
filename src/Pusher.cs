/*
 * While the object tagged PlayerHolder stays in the trigger, pushes its rigidbody sideways away
 * from the trigger along the right axis, choosing the side by the sign of a dot product. It also
 * pushes it forward along the forward axis.
 */
using UnityEngine;

public class Pusher : MonoBehaviour
{
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerHolder"))
        {
            if (Vector3.Dot(other.transform.position - transform.position, transform.right) > 0f)
            {
                Debug.Log("Player is on the right of the trigger");
                other.GetComponent<Rigidbody>().AddForce(transform.right * 4f);
            }
            else
            {
                Debug.Log("Player is on the left of the trigger");
                other.GetComponent<Rigidbody>().AddForce(-transform.right * 4f);
            }

            other.GetComponent<Rigidbody>().AddForce(transform.forward * 7f);
        }
    }
}
