/*
 * Stands in for the missing part of the DiceMaster 3-D dice asset (Dice, Spawner, Thrower,
 * Spinner, DiceConfig). There is no physics here: a die rolls for a moment after it is spawned or
 * thrown, then comes to rest showing a random face and raises onShowNumber and onResting.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DiceMaster
{
    public class Dice : MonoBehaviour
    {
        private const int FaceCount = 6;
        private const float RollTime = 0.5f;

        public UnityEvent<Dice> onResting = new UnityEvent<Dice>();
        public UnityEvent<int> onShowNumber = new UnityEvent<int>();
        public GameObject[] dynamicFaceGos;

        private float m_rollingFor;
        private bool m_isResting;

        /// <summary>
        /// The face shown at rest, 0 while rolling.
        /// </summary>
        public int CurrentValue { get; private set; }

        /// <summary>
        /// Reports the face again, bringing a rolling die to rest first.
        /// </summary>
        public void ForceCheckShownNumber()
        {
            if (!m_isResting)
            {
                CurrentValue = Random.Range(1, FaceCount + 1);
                m_isResting = true;
            }

            onShowNumber.Invoke(CurrentValue);
            onResting.Invoke(this);
        }

        internal void Roll()
        {
            m_isResting = false;
            m_rollingFor = 0f;
            CurrentValue = 0;
        }

        void Update()
        {
            if (!m_isResting)
            {
                m_rollingFor += Time.deltaTime;
                if (m_rollingFor >= RollTime)
                {
                    ForceCheckShownNumber();
                }
            }
        }
    }

    public class Spawner : MonoBehaviour
    {
        public UnityEvent<Dice> onSpawnDice = new UnityEvent<Dice>();
        public float diceScale = 1f;

        /// <summary>
        /// Creates a rolling die at the spawner's position.
        /// </summary>
        public Dice Trigger()
        {
            var diceObject = new GameObject("Dice");
            diceObject.transform.position = transform.position;
            diceObject.transform.localScale = new Vector3(diceScale, diceScale, diceScale);
            Dice dice = diceObject.AddComponent<Dice>();
            onSpawnDice.Invoke(dice);
            return dice;
        }
    }

    /// <summary>
    /// Throws the die on its object again; removes itself afterwards when autoDestroy is set.
    /// </summary>
    public abstract class DiceTrigger : MonoBehaviour
    {
        public bool autoDestroy = true;

        public void Trigger(object sender)
        {
            Dice dice = GetComponent<Dice>();
            if (dice != null)
            {
                dice.Roll();
            }

            if (autoDestroy)
            {
                Destroy(this);
            }
        }
    }

    public class Thrower : DiceTrigger
    {
    }

    public class Spinner : DiceTrigger
    {
    }

    public class DiceConfig : ScriptableObject
    {
        private static DiceConfig s_instance;

        public static DiceConfig Instance
        {
            get { return s_instance ?? (s_instance = new DiceConfig()); }
        }
    }
}
