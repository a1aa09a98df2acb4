/*
 * Plays a hit sound on collision, with pitch and volume rising with the rigidbody's speed.
 */
namespace DiceMaster {
    using UnityEngine;

    public class OnHitSound : MonoBehaviour
    {
        public AudioSource audioSource;

        private static float hitThreshold = 0.002f;
        private static float minimum_pitch = 1.5f;
        private static float speed_factor = 200;

        void OnCollisionEnter(Collision other)
        {
            float vel = GetComponent<Rigidbody>().velocity.sqrMagnitude;
            // The test uses squared speed. For example, a sqrMagnitude of 20 gives pitch 1.5 + 0.1
            // = 1.6 and volume 0.7 + 0.1 = 0.8.
            if (vel > hitThreshold)
            {
                audioSource.pitch = minimum_pitch + vel / speed_factor;
                audioSource.volume = .7f + vel / speed_factor;
                audioSource.Play();
            }
        }
    }
}
