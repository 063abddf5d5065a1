/*
 * Lazily loads the asset named ChannelSetting from Resources and exposes its ChannelConfig.
 */
using UnityEngine;

namespace EvteVan.Runtime
{
    public class ChannelSetting : ScriptableObject
    {
        private static ChannelSetting m_Instance;

        public static ChannelSetting Instance
        {
            get
            {
                // While the asset is missing, each access tries loading again and returns null.
                if (m_Instance == null)
                {
                    m_Instance = Resources.Load<ChannelSetting>("ChannelSetting");
                }

                return m_Instance;
            }
        }

        public ChannelConfig Config;
    }
}
