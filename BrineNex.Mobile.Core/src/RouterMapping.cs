/*
 * Base for navigation mappings; subclasses must implement NavigateTo and should override Home.
 */
using System;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Core
{
    public abstract class RouterMapping
    {
		public virtual Action Home
		{
            get
            {
                // Reading Home without an override throws NotImplementedException.
                throw new NotImplementedException();
            }
        }

        public Action this[string index]
        {
            get
            {
                // Every key, including null, yields a new do-nothing action; the index is not
                // read.
                return () => { };
            }
        }

        public abstract void NavigateTo(string dest);
    }
}
