/*
 * Reports a found egg to analytics when something enters its trigger, then removes the egg.
 */
using UnityEngine;
using System.Collections.Generic;

public class EggTrigger : MonoBehaviour
{
    public int eggId;

    void OnTriggerEnter(Collider other)
    {
        // Destroy only takes effect at the end of the frame, so the collider is switched off first
        // to stop a second report.
        GetComponent<Collider>().enabled = false;

        MyAnalytics.CustomEvent(MyAnalytics.ProgressEggFound, new Dictionary<string, object> { { "eggid", eggId } });

        Destroy(gameObject);
    }
}
