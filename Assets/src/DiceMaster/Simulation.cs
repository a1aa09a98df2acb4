/*
 * Draws random die results with Unity's integer Random.Range, whose upper bound is exclusive, so
 * six faces give values 0 to 5. SimulateThrows fills one entry per die.
 */
using UnityEngine;

namespace DiceMaster {
    public class Simulation : MonoBehaviour {
        public static int SimulateThrow (int numberOfFaces) {
            return Random.Range (0, numberOfFaces);
        }

        public static int[] SimulateThrows (int numberOfFaces, int numberOfDice) {
            int[] tests = new int[numberOfDice];
            for (int i = 0; i < numberOfDice; i++) {
                tests[i] = SimulateThrow (numberOfFaces);
            }
            return tests;
        }
    }
}
