// Stand-in for the game: the round (StartOfRound) with its voice chat module, and the players (PlayerControllerB).
using Dissonance;
using GameNetcodeStuff;
using UnityEngine;

public class StartOfRound
{
    public static StartOfRound Instance;
    public DissonanceComms voiceChatModule;
    public PlayerControllerB localPlayerController;
    public PlayerControllerB[] allPlayerScripts;
    public int randomMapSeed;

    // Hands each player but the local one the voice state of its name.
    public void RefreshPlayerVoicePlaybackObjects()
    {
        foreach (PlayerControllerB player in allPlayerScripts)
            if (player != localPlayerController) player.voicePlayerState = voiceChatModule.FindPlayer(player.playerUsername);
    }
}

namespace GameNetcodeStuff
{
    public class PlayerControllerB : MonoBehaviour
    {
        public string playerUsername;
        public AudioSource movementAudio;
        public VoicePlayerState voicePlayerState;
        public bool isPlayerDead;
        public int emoteNumber;

        void Awake() => movementAudio = gameObject.AddComponent<AudioSource>();
    }
}
