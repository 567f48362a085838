// Stand-in for the ByteDance Union ad SDK: AdSlot and its Builder, AdOrientation, AdSlotType.
namespace ByteDance.Union
{
    public enum AdOrientation
    {
        Vertical,
        Horizontal,
    }

    public enum AdSlotType
    {
        Banner,
        InteractionAd,
        Splash,
        CachedSplash,
        Feed,
        RewardVideo,
        FullScreenVideo,
        DrawFeed,
    }

    /// <summary>
    /// One ad request: the code id (the slot made in the ad console) and how the ad should fit the screen.
    /// </summary>
    public sealed class AdSlot
    {
        internal string CodeId;
        internal bool SupportDeepLink;
        internal int ImageWidth;
        internal int ImageHeight;
        internal AdOrientation Orientation;
        internal string UserID;

        public override string ToString()
        {
            return string.Format("codeId={0} size={1}x{2} orientation={3} deepLink={4} user={5}",
                CodeId, ImageWidth, ImageHeight, Orientation, SupportDeepLink, UserID);
        }

        public sealed class Builder
        {
            private readonly AdSlot slot = new AdSlot();

            public Builder SetCodeId(string codeId)
            {
                slot.CodeId = codeId;
                return this;
            }

            public Builder SetSupportDeepLink(bool support)
            {
                slot.SupportDeepLink = support;
                return this;
            }

            public Builder SetImageAcceptedSize(int width, int height)
            {
                slot.ImageWidth = width;
                slot.ImageHeight = height;
                return this;
            }

            public Builder SetOrientation(AdOrientation orientation)
            {
                slot.Orientation = orientation;
                return this;
            }

            public Builder SetUserID(string userID)
            {
                slot.UserID = userID;
                return this;
            }

            /// <summary>
            /// Build hands back the builder's one slot, so setters called after it also change a
            /// slot already built; the SDK's Build makes a new slot on each call.
            /// </summary>
            public AdSlot Build()
            {
                return slot;
            }
        }
    }
}
