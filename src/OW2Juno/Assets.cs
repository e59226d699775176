/*
 * Loads the embedded asset bundle and pulls out the equip sound and two pools of emote voice lines
 * from it. PopulateAssets must run first, because GetAudioClipFromName and the model class read
 * MainAssetBundle directly. Each RandomAudioClip pool is filled by asset name and later returns
 * one clip picked at random.
 */
using GameNetcodeStuff;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace OW2Juno
{
    public static class Assets
    {
        public class RandomAudioClip 
        {
            /// <summary>
            /// Picks an index from 0 to Count-1 with a fresh System.Random, so a pool of three
            /// clips yields index 0, 1 or 2. The pool needs at least one clip, because indexing an
            /// empty list throws.
            /// </summary>
            public AudioClip GetRandomAudio(int seed)
            {
                System.Random rnd = new System.Random();
                int number = rnd.Next(audioClipList.Count);
                System.Console.WriteLine(String.Format("Get audio N {0} > {1}", audioClipList.Count, number));
                return audioClipList[number];
            }

            /// <summary>
            /// Clips that are missing from the bundle, or are not AudioClips, are logged and left
            /// out, so a pool can end up holding fewer clips than were requested.
            /// </summary>
            public void AddAudio(string name)
            {
                AudioClip sound = GetAudioClipFromName(name);
                if (sound != null)
                {
                    audioClipList.Add(sound);
                } 
                else
                {
                    System.Console.WriteLine("clip " + name + " null");
                }
            }

            private List<AudioClip> audioClipList = new List<AudioClip>();
        }
        
        public static string mainAssetBundleName = "JunoOG";
        public static AssetBundle MainAssetBundle = null;
        public static AudioClip JunoEquip;
        public static RandomAudioClip JunoE1 = new RandomAudioClip();
        public static RandomAudioClip JunoE2 = new RandomAudioClip();

        public static void PopulateAssets()
        {
            // The manifest resource name is the assembly name with spaces turned into underscores,
            // plus "." and the bundle name. For example, an assembly named "My Mod" gives
            // "My_Mod.JunoOG".
            static string GetAssemblyName() => Assembly.GetExecutingAssembly().GetName().Name.Replace(" ", "_");

            // The bundle is read from the stream only once. Later calls reuse it but still append
            // the clips to both pools again.
            if (MainAssetBundle == null)
            {
                Console.WriteLine(GetAssemblyName() + "." + mainAssetBundleName);
                using (var assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(GetAssemblyName() + "." + mainAssetBundleName))
                {
                    MainAssetBundle = AssetBundle.LoadFromStream(assetStream);
                }
            }

            // Load non-random Audio 

            JunoEquip = MainAssetBundle.LoadAsset<AudioClip>("Juno_Equip");

            // Load Random Audio

            // Laugh Emote
            JunoE1.AddAudio("Juno_Laughs1");
            JunoE1.AddAudio("Juno_Laughs2");
            JunoE1.AddAudio("Juno_Thrilling");

            // Disgruntled Emote
            JunoE2.AddAudio("Juno_WhatThat");
            JunoE2.AddAudio("Juno_NoPanic");
            JunoE2.AddAudio("Juno_Conspiracy");
            JunoE2.AddAudio("Juno_ChickenFried");
            JunoE2.AddAudio("Juno_NoIdea");
            JunoE2.AddAudio("Juno_NotScared");
            JunoE2.AddAudio("Juno_Yes");


        }

        /// <summary>
        /// Returns null both when no asset has that name and when the asset is some other type, so
        /// callers need only a single null check.
        /// </summary>
        public static AudioClip GetAudioClipFromName(string name)
        {
            UnityEngine.Object obj = MainAssetBundle.LoadAsset(name);

            return obj is AudioClip ? (AudioClip)obj : null;
        }


    }
}
