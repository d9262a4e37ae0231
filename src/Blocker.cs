/*
 * Shows or hides a blocking object by toggling whether it is active.
 */
using UnityEngine;

public class Blocker : MonoBehaviour
{

    public void SetBlocking(bool do_block)
    {
        gameObject.SetActive(do_block);
    }

}
