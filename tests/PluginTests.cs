using System;
using System.IO;
using OW2Juno;
using UnityEngine;
using Xunit;

// One class: the plug-in's statics (config, clip pools, registrations) are shared, so its tests run one at a time.
public class PluginTests
{
    static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    static void Load() => new GameObject("BepInEx").AddComponent<Plugin>();

    [Fact]
    public void LoadingBindsTheConfigDefaultsAndFillsTheClipPools()
    {
        Assert.Contains("Plugin com.DorbeVia.JunoClassic is loaded!", Output(Load));
        Assert.False(Plugin.enableModelForAllSuits.Value);
        Assert.False(Plugin.enableModelAsDefault.Value);
        Assert.Equal("JunoClassic", Plugin.suitNamesToEnableModel.Value);
        Assert.Equal(6f, Plugin.voiceSensitivity.Value);
        Assert.Equal("Juno_Equip", Assets.JunoEquip.name);
        Assert.Contains(Assets.JunoE1.GetRandomAudio(0).name, new[] { "Juno_Laughs1", "Juno_Laughs2", "Juno_Thrilling" });
        Assert.Contains(Assets.JunoE2.GetRandomAudio(0).name, new[] { "Juno_WhatThat", "Juno_NoPanic", "Juno_Conspiracy", "Juno_ChickenFried", "Juno_NoIdea", "Juno_NotScared", "Juno_Yes" });
    }

    [Fact]
    public void APoolSkipsANameThatIsNoClipInTheBundle()
    {
        Load();
        var pool = new Assets.RandomAudioClip();
        Assert.Contains("clip Juno_Missing null", Output(() => pool.AddAudio("Juno_Missing")));
        pool.AddAudio("Juno_Default_i1");
        Assert.Throws<ArgumentOutOfRangeException>(() => pool.GetRandomAudio(0));
    }
}
