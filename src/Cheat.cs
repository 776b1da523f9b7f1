/*
 * While Right Shift and K are held, pressing a number key adds one of up to six configured item
 * stacks to the inventory on the same object.
 */
using UnityEngine;

public class Cheat : MonoBehaviour
{
    [SerializeField] private Inventory.ItemStack[] items;
    private Inventory.InventorySystem _inv;
    // Start is called before the first frame update
    void Start()
    {
        _inv = GetComponent<Inventory.InventorySystem>();
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.RightShift) && Input.GetKey(KeyCode.K))
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                // Each key indexes items directly, so items needs an entry for every number key
                // that will be pressed.
                _inv.Add(items[0]);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                _inv.Add(items[1]);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                _inv.Add(items[2]);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                _inv.Add(items[3]);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                _inv.Add(items[4]);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                _inv.Add(items[5]);
            }
        }

        // Pressing 1 with this chord also matches here, so it both adds items[0] above and deletes
        // every PlayerPrefs key, including saved rebinds.
        if (Input.GetKey(KeyCode.RightShift) && Input.GetKey(KeyCode.K) && Input.GetKeyDown(KeyCode.Alpha1))
        {
            Debug.Log("Delete preferences");
            PlayerPrefs.DeleteAll();
        }
    }
}
