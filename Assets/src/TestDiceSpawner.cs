/*
 * Triggers the assigned spawner on each frame the S key is first pressed.
 */
using UnityEngine;
using DiceMaster;

public class TestDiceSpawner : MonoBehaviour {
    public Spawner spawner;
    void Update () {
        if (Input.GetKeyDown(KeyCode.S)){
            this.spawner.Trigger();
        }
    }
}
