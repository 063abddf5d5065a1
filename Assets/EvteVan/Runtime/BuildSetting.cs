/*
 * Holds on/off build flags, stored per channel in ChannelConfig.
 */
namespace EvteVan.Runtime
{
    public class BuildSetting
    {
        public bool BuildAppBundle;
        public bool CreateSymbolZip;
        public bool Development;
        public bool ShowSplash;
        public bool ShowUnityLogo;
    }
}
