// Stand-in for the in-house banner server (Lorvoro.BannerManager, SepCore.Services.BANNER), which cannot be had here: it serves one blank banner.
using UnityEngine;

namespace SepCore.Services
{
    public class BANNER
    {
        public Texture2D Texture;
        public string target_url;
    }
}

namespace Lorvoro
{
    public class BannerManager
    {
        public static BannerManager Instance { get; } = new BannerManager();

        SepCore.Services.BANNER banner;

        /// <summary>Makes the one banner the stand-in serves.</summary>
        public void Init()
        {
            banner = new SepCore.Services.BANNER { Texture = new Texture2D(1, 1), target_url = "about:blank" };
        }

        public SepCore.Services.BANNER GetNextBanner()
        {
            return banner;
        }
    }
}
