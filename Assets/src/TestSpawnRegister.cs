/*
 * Listens to the Spawner on the same GameObject and, for each die it spawns, logs every number
 * that die shows.
 */
using UnityEngine;
using DiceMaster;

public class TestSpawnRegister : MonoBehaviour {

    Spawner spawner;
    // Use this for initialization
    void Start () {
        spawner = GetComponent<Spawner>();
        spawner.onSpawnDice.AddListener(OnNewDiceSpawned);
    }

    void OnNewDiceSpawned(Dice dice){
        dice.onShowNumber.AddListener(RegisterNumber);
    }

    public void RegisterNumber(int number){
        Debug.Log("Got " + number);
    }
}
