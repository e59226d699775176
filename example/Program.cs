// The host's part: a round with two players in voice chat, the mod loader loading the plug-in, a suit, frames, emotes and a death.
using System;
using System.Globalization;
using System.Linq;
using Dissonance;
using GameNetcodeStuff;
using ModelReplacement;
using OW2Juno;
using UnityEngine;

string suit = args.Length > 0 ? args[0] : "JunoClassic";
// Parsed with the invariant culture, so a decimal point reads the same in every locale.
float amplitude = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 0.05f;

var comms = new DissonanceComms { LocalPlayerName = "Local" };
// Each player gets a voice state under its username, the key
// StartOfRound.RefreshPlayerVoicePlaybackObjects matches on.
PlayerControllerB Join(string name)
{
    comms.Players.Add(new VoicePlayerState { Name = name });
    var player = new GameObject(name).AddComponent<PlayerControllerB>();
    player.playerUsername = name;
    return player;
}
PlayerControllerB local = Join("Local"), other = Join("Other");
// Local is the player that refresh skips, so only Other is handed a voice state by it.
StartOfRound.Instance = new StartOfRound { voiceChatModule = comms, localPlayerController = local, allPlayerScripts = new[] { local, other } };

// Adding the component runs the plug-in's Awake at once, so it is loaded before any suit is put
// on.
new GameObject("BepInEx").AddComponent<Plugin>();

BodyReplacementBase[] bodies = { ModelReplacementAPI.PutOnSuit(local, suit), ModelReplacementAPI.PutOnSuit(other, suit) };
// Both players wear the same suit, so either both bodies are null or neither is.
if (bodies[0] == null)
{
    Console.WriteLine($"Suit {suit} has no replacement: no model, no jaw, no sounds.");
    return;
}

Transform[] jaws = bodies.Select(body => body.replacementModel.transform.Find("Armature/Hips/Spine/Head/Jaw")).ToArray();
VoicePlayerState voice = comms.FindPlayer("Local");
voice.Amplitude = amplitude;
// Local speaks in frames 1 to 3 and is silent in 4 to 6, while Other's voice state is never set
// speaking.
for (int frame = 1; frame <= 6; frame++)
{
    voice.IsSpeaking = frame <= 3;
    Engine.RunFrame();
    Console.WriteLine($"frame {frame}, Local {(voice.IsSpeaking ? "speaks" : "is silent")}: jaw x Local {jaws[0].localEulerAngles.x}, Other {jaws[1].localEulerAngles.x}");
}

foreach (int emote in new[] { 1, 2, 3 })
{
    Console.WriteLine($"Local does emote {emote}");
    local.emoteNumber = emote;
    Engine.RunFrame();
}

// The next frame's Update sees the death and makes the dead body that the line below reads.
local.isPlayerDead = true;
Engine.RunFrame();
Console.WriteLine($"Local dies: DeathSound active {bodies[0].replacementDeadBody.transform.Find("DeathSound").gameObject.activeSelf}");
