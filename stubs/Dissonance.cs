// Stand-in for the game's voice chat (Dissonance): the players' voice states, found by name.
using System.Collections.Generic;

namespace Dissonance
{
    public class VoicePlayerState
    {
        public string Name;
        public bool IsSpeaking;
        public float Amplitude;
    }

    public class DissonanceComms
    {
        public string LocalPlayerName;
        public List<VoicePlayerState> Players = new();

        public VoicePlayerState FindPlayer(string playerId) => Players.Find(player => player.Name == playerId);
    }
}
