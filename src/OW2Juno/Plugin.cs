/*
 * BepInEx entry point for the model. Awake binds the settings, loads the bundle, and then
 * registers MRJUNO_DEFAULT_I1 with the model-replacement API in three ways: per listed suit, for
 * every suit, or as the default. Finally it applies the Harmony patches declared in this assembly.
 * The voice-sensitivity setting is exposed statically and is read by JawSync every frame.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using Dissonance;
using HarmonyLib;
using ModelReplacement;
using System.Runtime.CompilerServices;
using UnityEngine;


namespace OW2Juno
{
    [BepInPlugin("com.DorbeVia.JunoClassic", "Juno_Player_Suit", "1.1.0")]
    [BepInDependency("meow.ModelReplacementAPI")]
    [BepInDependency("x753.More_Suits")]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Static copy of the plugin's Config. InitConfig and the static entries depend on it, so
        /// it must be set before InitConfig runs.
        /// </summary>
        public static ConfigFile config;

        public static ConfigEntry<bool> enableModelForAllSuits { get; private set; }
        public static ConfigEntry<bool> enableModelAsDefault { get; private set; }
        public static ConfigEntry<string> suitNamesToEnableModel { get; private set; }

        /// <summary>
        /// Multiplies voice amplitude before mapping. A value of 6 means an amplitude of about
        /// 0.167 already opens the jaw fully.
        /// </summary>
        public static ConfigEntry<float> voiceSensitivity { get; private set; }
                static void InitConfig()
        {
            enableModelForAllSuits = config.Bind(
                "Suits to Replace Settings",
                "Enable Model for all Suits",
                false,
                "Enable to model replace every suit. Set to false to specify suits"
            );

            enableModelAsDefault = config.Bind(
                "Suits to Replace Settings",
                "Enable Model as default",
                false,
                "Enable to model replace every suit that hasn't been otherwise registered."
            );

            // The default registers only the suit named JunoClassic; other names are appended
            // after commas.
            suitNamesToEnableModel = config.Bind(
                "Suits to Replace Settings",
                "Suits to enable Model for",
                "JunoClassic",
                "Enter a comma separated list of suit names.(Additionally, [Green suit,Pajama suit,Hazard suit])"
            );

            voiceSensitivity = config.Bind(
                "Mouth Movement Sensitivity",
                "Sensitivity Value",
                6f,
                "Number from 5 to 20"
            );
        }

        private void Awake()
        {
            // Config must be assigned before InitConfig, because the static method reads only the
            // static field.
            config = Config;
            InitConfig();

            Assets.PopulateAssets();

            // Tells the API to replace the model of whichever player has a suit named in "Suits to enable Model for" with the body replacement model you created.
            // The names are matched case insensitively.
            foreach (string suitName in suitNamesToEnableModel.Value.Split(','))
                ModelReplacementAPI.RegisterSuitModelReplacement(suitName.Trim(), typeof(MRJUNO_DEFAULT_I1));
            // These two switches are checked separately, so both can be registered on top of the
            // per-suit entries.
            if (enableModelForAllSuits.Value) ModelReplacementAPI.RegisterModelReplacementOverride(typeof(MRJUNO_DEFAULT_I1));
            if (enableModelAsDefault.Value) ModelReplacementAPI.RegisterModelReplacementDefault(typeof(MRJUNO_DEFAULT_I1));

            var harmony = new Harmony("com.DorbeVia.JunoClassic");
            harmony.PatchAll();

            Logger.LogInfo("Plugin com.DorbeVia.JunoClassic is loaded!");
        }
    }
}
