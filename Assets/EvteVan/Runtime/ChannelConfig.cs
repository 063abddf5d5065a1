/*
 * Odin-serialized asset naming a channel, its application identifier and its build flags, which
 * are hidden in the inspector.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace EvteVan.Runtime
{
    [Serializable]
    public class ChannelConfig : SerializedScriptableObject
    {
        public string Name;
        public string ApplicationIdentifier;
        [HideInInspector] public BuildSetting Settings = new BuildSetting();

        private void OnEnable()
        {
        }
    }
}
