// Stand-in for the rewarded-video ad service: plays a video over the next frame and reports it watched.
using System;
using UnityEngine;

namespace AdsStandIn
{
    public static class RewardedVideo
    {
        /// <summary>
        /// onWatched runs at the end of the next frame, when the video has played to its end.
        /// </summary>
        public static void Show(Action onWatched)
        {
            Action<float> played = null;
            played = deltaTime =>
            {
                FrameLoop.afterUpdate -= played;
                onWatched();
            };
            FrameLoop.afterUpdate += played;
        }
    }
}
