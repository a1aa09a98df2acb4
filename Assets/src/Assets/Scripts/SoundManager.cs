/*
 * Unity component that initializes the sound engine with its own game object in Awake, then starts
 * the main menu event shortly afterwards in Start.
 */
namespace Assets.Scripts
{
    using UnityEngine;
    using ViewModels.AudioTest;

    public class SoundManager : MonoBehaviour
    {
        public AudioTestViewModel Tester;

        #region Public methods

        private void Awake()
        {
            SoundEngine.Instance.Initialize(gameObject);
        }

        // Use this for initialization
        void Start()
        {
            StartCoroutine(SoundEngine.Instance.PlayDelayedSound("Main_Menu", 0.03f));
        }
        #endregion
    }
}
