/*
 * The first time a collider enters this trigger, this reports the tutorial step as completed, then
 * disables the collider and destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialAnalytics : MonoBehaviour
{
    public int stepId;

    void Start()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        GetComponent<Collider>().enabled = false;
        MyAnalytics.CustomEvent(MyAnalytics.ProgressTutorialStepCompleted, new Dictionary<string, object>() {
            { "step_id", stepId }
        });
        Destroy(gameObject);
    }
    
}
