/*
 * Defines the replacement body for the Juno model, built on the ModelReplacement base class. It
 * loads the prefab from the shared bundle and attaches JawSync to the jaw bone it finds. The equip
 * sound plays once per instance. Emotes 1 and 2 each play a random line from their pool, and on
 * death a sound object already placed under the dead body is switched on.
 */
using GameNetcodeStuff;
using System;
using UnityEngine;
using ModelReplacement;
using BepInEx;
using Dissonance;

namespace OW2Juno {
    public class MRJUNO_DEFAULT_I1 : BodyReplacementBase
    {
        /// <summary>
        /// Guards the equip sound so that it plays at most once for this instance, even if the
        /// model scripts are added again.
        /// </summary>
        private bool hasPlayedEquipSound = false;
        protected override GameObject LoadAssetsAndReturnModel()
        {
            // NOTE: Make sure the asset name points to your model's .prefab file
            string assetName = "Juno_Default_i1";

            return Assets.MainAssetBundle.LoadAsset<GameObject>(assetName);
        }
        protected override void AddModelScripts()
        {
            Transform jawBone = FindDeepChild(replacementModel.transform, "jaw");
            if (jawBone != null)
            {
                // JawSync needs its player reference before its first Update, and it does nothing
                // while that reference is null.
                JawSync jaw = jawBone.gameObject.AddComponent<JawSync>();
                jaw.player = this.controller;
            }
            else
            {
                Debug.LogError("[RM_Juno] Juno Rig: Could not find any bone named 'jaw' in the model hierarchy!");
            }

            if (!hasPlayedEquipSound && this.controller != null && this.controller.movementAudio != null)
            {
                if (Assets.JunoEquip != null)
                {
                    // The flag is set only after a clip actually plays, so a missing equip clip
                    // does not use up the single chance.
                    this.controller.movementAudio.PlayOneShot(Assets.JunoEquip, 0.8f);
                    hasPlayedEquipSound = true;
                }
            }
        }
        protected override void OnEmoteStart(int emoteId)
        {
            // Only emote ids 1 and 2 have sounds; any other id plays nothing.
            if (emoteId == 1)
            {
                AudioClip laugh1 =  Assets.JunoE1.GetRandomAudio(StartOfRound.Instance.randomMapSeed);
                this.controller.movementAudio.PlayOneShot(laugh1, 0.8f);

            }

            if (emoteId == 2)
            {
                AudioClip confuse = Assets.JunoE2.GetRandomAudio(StartOfRound.Instance.randomMapSeed);
                this.controller.movementAudio.PlayOneShot(confuse, 0.8f);
            }
        }

        protected override void OnDeath()
        {
            // The dead body must have a direct child named "DeathSound", because Find returns null
            // otherwise and reading gameObject then throws.
            GameObject sound = replacementDeadBody.transform.Find("DeathSound").gameObject;
            sound.SetActive(true);
        }
        /// <summary>
        /// Depth-first, pre-order search that compares names case-insensitively and returns the
        /// first match it finds, or null if there is none.
        /// </summary>
        private Transform FindDeepChild(Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                if (child.name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return child;

                Transform found = FindDeepChild(child, name);
                if (found != null) return found;
            }
            return null;
        }
    }
}
