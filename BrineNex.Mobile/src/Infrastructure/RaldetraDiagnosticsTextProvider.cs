/*
 * Serves three diagnostics error messages through IRaldetraDiagnosticsTextProvider. Each property
 * reads its text from Android string resources on every access, so no text is cached.
 */
using BrineNex.Mobile.Presentation.Heating.RaldetraDiagnostics;
using Android.Content;

namespace BrineNex.Mobile.Infrastructure
{
    public class RaldetraDiagnosticsTextProvider: IRaldetraDiagnosticsTextProvider
    {
        private readonly Context m_context;

        public RaldetraDiagnosticsTextProvider()
        {
            // Takes the application context rather than an activity, so the provider can be built
            // anywhere and lives as long as the application.
            m_context = Android.App.Application.Context;
        }

        public string ServerError
        {
            get { return m_context.Resources.GetText(Resource.String.msg_raldetra_ServerError); }
        }

        public string InternetUnreachableError 
        { 
            get { return m_context.Resources.GetText(Resource.String.msg_raldetra_InternetUnreachableError); } 
        }

        public string UnexpectedErrorOccurred
        {
            get { return m_context.Resources.GetText(Resource.String.msg_raldetra_UnexpectedErrorOccurred); }
        }
    }
}
