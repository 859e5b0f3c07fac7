using System;

namespace BrineNex.Common.Communications.CloudMessages
{
    /// <summary>
    /// A free text message (subject and body) pushed to the user.
    /// </summary>
    public interface ICustomMessageNotification
    {
        DateTime UtcTimestamp { get; }

        string Subject { get; }

        string Body { get; }
    }
}
