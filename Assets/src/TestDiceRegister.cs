/*
 * Subscribes to every listed die and logs each shown number with a running total, so 3 then 5 logs
 * totals 3 and 8.
 */
using UnityEngine;
using DiceMaster;

public class TestDiceRegister : MonoBehaviour {
    public Dice[] dice;
    int total = 0;
    // Use this for initialization
    void Start () {
        foreach (var d in dice){

            d.onShowNumber.AddListener(RegisterNumber);
        }
    }

    public void RegisterNumber(int number){
        Debug.Log("Got " + number);
        this.total += number;
        Debug.Log("Total: " + this.total);
    }
}
