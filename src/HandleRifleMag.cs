/*
 * Keeps a hidden spare magazine under the same parent and drops the live one by detaching and
 * showing it. The dropped magazine is destroyed three seconds later, and RespawnMag builds a fresh
 * hidden one from the spare. Both methods rely on the references Start sets.
 */
using System.Collections;
using UnityEngine;

public class HandleRifleMag : MonoBehaviour
{
    [SerializeField]
    private GameObject fallingMag;

    private GameObject _startMag;
    private Renderer _parentRenderer;

    // Start is called before the first frame update
    private void Start()
    {
        // The spare is never shown; it is only the template that RespawnMag copies.
        _startMag = Instantiate(fallingMag, fallingMag.transform.parent, false);
        _startMag.SetActive(false);
        _parentRenderer = fallingMag.transform.parent.gameObject.GetComponent<Renderer>();
    }

    private void ActivateMagFall()
    {
        _parentRenderer.enabled = false;
        fallingMag.transform.SetParent(null);

        fallingMag.SetActive(true);

        StartCoroutine(Wait(3, fallingMag));
    }

    private IEnumerator Wait(int secs, GameObject oldMag)
    {
        yield return new WaitForSeconds(secs);
        Destroy(oldMag);
    }

    private void RespawnMag()
    {
        _parentRenderer.enabled = true;
        Transform parent = _startMag.transform.parent;
        GameObject copyOfMag = Instantiate(_startMag, parent, false);
        copyOfMag.transform.gameObject.SetActive(false);
        // The next ActivateMagFall drops this new copy, while the running coroutine still holds
        // the old one to destroy.
        fallingMag = copyOfMag;
    }
}
