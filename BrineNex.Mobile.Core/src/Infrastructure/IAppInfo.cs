namespace BrineNex.Mobile.Core.Infrastructure {
    public interface IAppInfo {
        /// <summary>
        /// Gets the application package identifier.
        /// </summary>
        /// <value>
        /// The application package identifier.
        /// </value>
        string Id { get; }

        string Version { get; }
    }
}
