/*
 * Plays a face's PipAnimation whenever targetDice reports a shown number.
 */
using UnityEngine;
using DiceMaster;

public class TestCustomFaces : MonoBehaviour {

    public Dice targetDice;
    // Use this for initialization
    void Start () {
        targetDice.onShowNumber.AddListener(HandleShownFace);
    }

    public void HandleShownFace(int number)
    {
        // Shown numbers are 1-based, so 3 maps to dynamicFaceGos[2].
        var animation = targetDice.dynamicFaceGos[number - 1].GetComponent<PipAnimation>();
        if (animation != null)
            animation.Trigger();
    }
}
