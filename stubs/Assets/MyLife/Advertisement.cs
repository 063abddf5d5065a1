// Stand-in for the MyLife ad service: logs what it is asked to show, shows nothing.
using UnityEngine;

namespace MyLife
{
    public enum Pos
    {
        Bottom
    }

    public class Advertisement
    {
        public static Advertisement Instance { get; } = new Advertisement();

        public void Init()
        {
        }

        public void HideBanner(Pos pos)
        {
        }

        public void ShowInterstitial()
        {
            Debug.Log("Advertisement: interstitial");
        }
    }
}
