// Stand-in for the model replacement mod: keeps the registrations, attaches a suit's replacement and tells it of emotes and death.
using System;
using System.Collections.Generic;
using GameNetcodeStuff;
using UnityEngine;

namespace ModelReplacement
{
    public static class ModelReplacementAPI
    {
        static readonly Dictionary<string, Type> suitReplacements = new(StringComparer.OrdinalIgnoreCase);
        static Type overrideReplacement, defaultReplacement;

        public static void RegisterSuitModelReplacement(string suitNameToReplace, Type bodyReplacement) => suitReplacements[suitNameToReplace] = bodyReplacement;
        public static void RegisterModelReplacementOverride(Type bodyReplacement) => overrideReplacement = bodyReplacement;
        public static void RegisterModelReplacementDefault(Type bodyReplacement) => defaultReplacement = bodyReplacement;

        // The player puts on a suit: all suits' replacement first, then the suit's own, then the default; null when there is none.
        public static BodyReplacementBase PutOnSuit(PlayerControllerB player, string suitName)
        {
            Type type = overrideReplacement ?? suitReplacements.GetValueOrDefault(suitName) ?? defaultReplacement;
            if (type == null) return null;
            var replacement = (BodyReplacementBase)player.gameObject.AddComponent(type);
            replacement.Attach(player);
            return replacement;
        }
    }

    public abstract class BodyReplacementBase : MonoBehaviour
    {
        public PlayerControllerB controller;
        public GameObject replacementModel;
        public GameObject replacementDeadBody;
        int emoteNumber;

        protected abstract GameObject LoadAssetsAndReturnModel();
        protected virtual void AddModelScripts() { }
        protected virtual void OnEmoteStart(int emoteId) { }
        protected virtual void OnDeath() { }

        internal void Attach(PlayerControllerB player)
        {
            controller = player;
            replacementModel = Instantiate(LoadAssetsAndReturnModel());
            AddModelScripts();
        }

        // Each frame: an emote that the player has started, and the player's death, once.
        protected void Update()
        {
            if (controller.emoteNumber != emoteNumber && (emoteNumber = controller.emoteNumber) != 0) OnEmoteStart(emoteNumber);
            if (!controller.isPlayerDead || replacementDeadBody != null) return;
            replacementDeadBody = Instantiate(replacementModel);
            OnDeath();
        }
    }
}
