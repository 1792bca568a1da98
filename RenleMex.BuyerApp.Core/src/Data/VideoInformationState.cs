using RenleMex.BuyerApp.Core.Services;
using System;

namespace RenleMex.BuyerApp.Core.Data
{
    /// <summary>
    /// Holds either a VideoInformation or an Exception. The private constructor forces creation
    /// through the two factory methods, each of which sets one property and leaves the other null.
    /// </summary>
    public class VideoInformationState
    {
        private VideoInformationState()
        {
        }

        public VideoInformation VideoInformation { get; private set; }
        public Exception Exception { get; private set; }

        public static VideoInformationState FromVideoInformation(VideoInformation videoInformation)
        {
            return new VideoInformationState
            {
                VideoInformation = videoInformation
            };
        }

        public static VideoInformationState FromVideoException(Exception exception)
        {
            return new VideoInformationState
            {
                Exception = exception
            };
        }
    }
}
