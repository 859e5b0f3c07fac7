/*
 * Reports the app's fixed identifier and the version of the executing assembly. Both values are
 * set once in the constructor and never change afterwards.
 */
using BrineNex.Mobile.Core.Infrastructure;
using System.Reflection;
using UtilsLite.Diagnostics;


namespace BrineNex.Mobile.Infrastructure
{

    public class AppInfo : 
        IAppInfo
    {
        public AppInfo()
        {
            Id = "com.calvidex.syvononet";
            Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }


        #region Public Properties
        public string Id { get; }


        public string Version { get; }
        #endregion Public Properties
    }
}
