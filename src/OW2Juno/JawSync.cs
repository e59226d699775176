/*
 * Moves the jaw bone of a replaced model to follow the owning player's voice-chat loudness. Each
 * frame it first looks up the player's voice state, retrying until that state exists. It then
 * turns the amplitude into a rotation offset around the rest pose that Start captured.
 */
using GameNetcodeStuff;
using UnityEngine;
using Dissonance;

namespace OW2Juno
{
    public class JawSync : MonoBehaviour
    {
        public float sensitivity { get { return Plugin.voiceSensitivity.Value; } }
        public PlayerControllerB player;
        public float initialJawOpening = 0f;
        public float maxJawOpening = 25f;
        /// <summary>
        /// Rest rotation captured once in Start. Every offset is added to this value rather than to
        /// the current rotation, so openings never pile up from frame to frame.
        /// </summary>
        private Vector3 startingLocalRotation;
        bool isInitialized = false;

        protected VoicePlayerState voice;

        // Start is called before the first frame update
        void Start()
        {
            startingLocalRotation = transform.localEulerAngles;
        }

        // Update is called once per frame
        void Update()
        {
            if (StartOfRound.Instance != null && StartOfRound.Instance.voiceChatModule != null && player != null)
            {
                // Initialization runs again whenever the voice state is lost, so a player whose
                // voice object appears later is still picked up.
                if (!isInitialized || voice == null)
                {
                    init();
                }
                else if (voice != null)
                {
                    // Amplitude times sensitivity is mapped from 0..1 onto 0..25 degrees and then
                    // clamped. For example, 0.05 × 6 = 0.3 gives 7.5 degrees. A silent or dead
                    // player gets 0, which returns the jaw to rest.
                    float jawOpening = voice.IsSpeaking && !player.isPlayerDead ? Mathf.Clamp(Map(voice.Amplitude * sensitivity, 0f, 1f, initialJawOpening, maxJawOpening), initialJawOpening, maxJawOpening) : initialJawOpening;

                    Vector3 newRotation = startingLocalRotation;
                    newRotation.x += jawOpening;

                    this.transform.localRotation = Quaternion.Euler(newRotation);
                }
            }
        }

        public void init()
        {
            if (StartOfRound.Instance != null && StartOfRound.Instance.voiceChatModule != null && player != null)
            {
                StartOfRound.Instance.RefreshPlayerVoicePlaybackObjects();

                voice = player.voicePlayerState;

                // When the player's own voice state is null, the local player falls back to a
                // lookup by the voice module's local player name.
                if (voice == null && player == StartOfRound.Instance.localPlayerController)
                {
                    voice = StartOfRound.Instance.voiceChatModule.FindPlayer(StartOfRound.Instance.voiceChatModule.LocalPlayerName);
                }

                if (voice != null) isInitialized = true;
            }
        }

        /// <summary>
        /// Plain linear interpolation with no clamping, so values outside the input range come out
        /// past the output range.
        /// </summary>
        private float Map(float value, float min1, float max1, float min2, float max2)
        {
            // Normalize the value to the range [0, 1] based on the input range
            float normalized = (value - min1) / (max1 - min1);

            // Scale the normalized value to the output range
            return normalized * (max2 - min2) + min2;
        }
    }
}
