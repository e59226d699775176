/*
 * Exercises the plug-in on the stubs by loading it as a component, building a two-player round
 * with voice states and putting on suits through ModelReplacementAPI. Most tests then drive frames
 * with Engine.RunFrame and check the model, the jaw angles, the printed sound lines or the
 * registrations chosen by the config. Console output is captured to read both the plug-in's log
 * and the lines the stub AudioSource prints in place of sound. Each Load reads the config file
 * again, so a test that writes the file must load after writing it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Dissonance;
using GameNetcodeStuff;
using ModelReplacement;
using OW2Juno;
using UnityEngine;
using Xunit;

// One class: the plug-in's statics (config, clip pools, registrations) are shared, so its tests run one at a time.
public class PluginTests
{
    /// <summary>
    /// Swaps Console.Out for a buffer and restores it in finally even when the action throws, so a
    /// failing assertion cannot leave later output captured.
    /// </summary>
    static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    static readonly string[] Laughs = { "Juno_Laughs1", "Juno_Laughs2", "Juno_Thrilling" };
    static readonly string[] Disgruntled = { "Juno_WhatThat", "Juno_NoPanic", "Juno_Conspiracy", "Juno_ChickenFried", "Juno_NoIdea", "Juno_NotScared", "Juno_Yes" };

    /// <summary>
    /// Each call adds a new plug-in component, whose Awake runs at once; the last test relies on
    /// this to reload a rewritten config.
    /// </summary>
    static void Load() => new GameObject("BepInEx").AddComponent<Plugin>();

    // A round with the local player and another, each with a voice state of its name in the voice chat.
    static PlayerControllerB[] Round()
    {
        var comms = new DissonanceComms { LocalPlayerName = "Local" };
        // Local comes first, so players[0] is always the local player and players[1] the other
        // one.
        PlayerControllerB[] players = new[] { "Local", "Other" }.Select(name =>
        {
            comms.Players.Add(new VoicePlayerState { Name = name });
            var player = new GameObject(name).AddComponent<PlayerControllerB>();
            player.playerUsername = name;
            return player;
        }).ToArray();
        StartOfRound.Instance = new StartOfRound { voiceChatModule = comms, localPlayerController = players[0], allPlayerScripts = players };
        return players;
    }

    static Transform Jaw(BodyReplacementBase body) => body.replacementModel.transform.Find("Armature/Hips/Spine/Head/Jaw");

    [Fact]
    public void LoadingBindsTheConfigDefaultsAndFillsTheClipPools()
    {
        Assert.Contains("Plugin com.DorbeVia.JunoClassic is loaded!", Output(Load));
        Assert.False(Plugin.enableModelForAllSuits.Value);
        Assert.False(Plugin.enableModelAsDefault.Value);
        Assert.Equal("JunoClassic", Plugin.suitNamesToEnableModel.Value);
        Assert.Equal(6f, Plugin.voiceSensitivity.Value);
        Assert.Equal("Juno_Equip", Assets.JunoEquip.name);
        // The pick is random, so only membership in the expected pool is checked.
        Assert.Contains(Assets.JunoE1.GetRandomAudio(0).name, Laughs);
        Assert.Contains(Assets.JunoE2.GetRandomAudio(0).name, Disgruntled);
    }

    [Fact]
    public void APoolSkipsANameThatIsNoClipInTheBundle()
    {
        Load();
        var pool = new Assets.RandomAudioClip();
        // Juno_Default_i1 names the model, not a clip, so it is skipped too; the pool stays empty
        // and a pick throws.
        Assert.Contains("clip Juno_Missing null", Output(() => pool.AddAudio("Juno_Missing")));
        pool.AddAudio("Juno_Default_i1");
        Assert.Throws<ArgumentOutOfRangeException>(() => pool.GetRandomAudio(0));
    }

    [Fact]
    public void PuttingOnTheSuitReplacesTheBodyWithJawSyncAndPlaysTheEquipSoundOnce()
    {
        Load();
        PlayerControllerB player = Round()[1];
        BodyReplacementBase body = null;
        string output = Output(() => body = ModelReplacementAPI.PutOnSuit(player, "JunoClassic"));
        Assert.IsType<MRJUNO_DEFAULT_I1>(body);
        Assert.Same(player, Jaw(body).gameObject.GetComponent<JawSync>().player);
        // The stub AudioSource prints its GameObject's name, so "Other" shows the sound came from
        // the player's own object, and Single proves it played exactly once.
        Assert.Single(Regex.Matches(output, "Other plays Juno_Equip at 0.8"));
    }

    [Fact]
    public void AModelWithoutAJawBoneLogsAnError()
    {
        Load();
        AssetBundle bundle = Assets.MainAssetBundle;
        // This model has a Body child but no Armature path, so no jaw is found; the real bundle is
        // put back in finally so the other tests still load it.
        Assets.MainAssetBundle = AssetBundle.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes("GameObject Juno_Default_i1/Body")));
        try { Assert.Contains("Could not find any bone named 'jaw'", Output(() => ModelReplacementAPI.PutOnSuit(Round()[0], "JunoClassic"))); }
        finally { Assets.MainAssetBundle = bundle; }
    }

    [Fact]
    public void TheJawOpensWithTheVoiceOnceFoundAndClosesWhenSilentOrDead()
    {
        Load();
        PlayerControllerB[] players = Round();
        Transform[] jaws = players.Select(player => Jaw(ModelReplacementAPI.PutOnSuit(player, "JunoClassic"))).ToArray();
        float[] Frame()
        {
            Engine.RunFrame();
            return jaws.Select(jaw => jaw.localEulerAngles.x).ToArray();
        }
        DissonanceComms comms = StartOfRound.Instance.voiceChatModule;
        foreach (VoicePlayerState voice in comms.Players)
        {
            voice.IsSpeaking = true;
            voice.Amplitude = 0.05f;
        }
        // Other's voice state is absent on the first frame, so the lookup misses, and it is added
        // back before the next one; the jaw must find it on a later frame rather than keep the
        // miss.
        VoicePlayerState late = comms.Players[1];
        comms.Players.Remove(late);
        Frame();
        comms.Players.Add(late);
        Frame();
        // On the second frame after the state returns, both jaws read 7.5 degrees at amplitude
        // 0.05, to three decimals.
        Assert.All(Frame(), x => Assert.Equal(7.5f, x, 3));
        // In one frame Local falls silent and Other dies, so both jaws must close to exactly zero,
        // one through silence and one through death.
        comms.Players[0].IsSpeaking = false;
        players[1].isPlayerDead = true;
        Assert.All(Frame(), x => Assert.Equal(0f, x));
    }

    [Fact]
    public void EmotesOneAndTwoPlayALineOfTheirPool()
    {
        Load();
        PlayerControllerB player = Round()[0];
        ModelReplacementAPI.PutOnSuit(player, "JunoClassic");
        string Emote(int id)
        {
            player.emoteNumber = id;
            // Returns the clip name from the frame's first play line, or an empty string when
            // nothing played.
            return Regex.Match(Output(Engine.RunFrame), @"Local plays (\w+) at 0.8").Groups[1].Value;
        }
        Assert.Contains(Emote(1), Laughs);
        Assert.Contains(Emote(2), Disgruntled);
        Assert.Equal("", Emote(3));
    }

    [Fact]
    public void DeathActivatesTheDeathSoundOfTheDeadBody()
    {
        Load();
        PlayerControllerB player = Round()[0];
        BodyReplacementBase body = ModelReplacementAPI.PutOnSuit(player, "JunoClassic");
        player.isPlayerDead = true;
        Engine.RunFrame();
        // The check is made on the dead body, the copy made on the death frame, not on the live
        // model.
        Assert.True(body.replacementDeadBody.transform.Find("DeathSound").gameObject.activeSelf);
    }

    [Fact]
    public void TheConfiguredSuitsGetTheModelAndAllSuitsOrTheDefaultTheRest()
    {
        // The same path the loader stub builds from the plug-in GUID, so Load reads this file.
        string path = Path.Combine("BepInEx", "config", "com.DorbeVia.JunoClassic.cfg");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        try
        {
            // Section and key must match the plug-in's Bind names exactly, since the stub config
            // looks them up by an exact, case-sensitive pair.
            File.WriteAllText(path, "[Suits to Replace Settings]\nSuits to enable Model for = Green suit, Pajama suit\n");
            Load();
            PlayerControllerB[] players = Round();
            Assert.NotNull(ModelReplacementAPI.PutOnSuit(players[0], "Green suit"));
            Assert.NotNull(ModelReplacementAPI.PutOnSuit(players[1], "Pajama suit"));
            // A suit outside the list gets nothing while neither all-suits nor default is enabled.
            Assert.Null(ModelReplacementAPI.PutOnSuit(Round()[0], "Hazard suit"));
            // Appended under the same section, so the next Load sees both the list and this key.
            File.AppendAllText(path, "Enable Model for all Suits = true\n");
            Load();
            Assert.NotNull(ModelReplacementAPI.PutOnSuit(Round()[0], "Hazard suit"));
            // The override is static and takes precedence over every other registration, so it is
            // cleared before the default is checked alone.
            ModelReplacementAPI.RegisterModelReplacementOverride(null);
            // Rewriting drops the suit list and all-suits key, which fall back to their defaults,
            // so the Hazard suit can only be served by the default registration.
            File.WriteAllText(path, "[Suits to Replace Settings]\nEnable Model as default = true\n");
            Load();
            Assert.NotNull(ModelReplacementAPI.PutOnSuit(Round()[0], "Hazard suit"));
        }
        finally { File.Delete(path); }
    }
}
