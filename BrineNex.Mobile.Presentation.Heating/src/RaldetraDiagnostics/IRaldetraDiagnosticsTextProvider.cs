namespace BrineNex.Mobile.Presentation.Heating.RaldetraDiagnostics {
    
    /// <summary>
    /// Error texts shown on the Raldetra diagnostic pages.
    /// </summary>
    public interface IRaldetraDiagnosticsTextProvider {
        string ServerError { get; }
        string InternetUnreachableError { get; }
        string UnexpectedErrorOccurred { get; }
    }
}
