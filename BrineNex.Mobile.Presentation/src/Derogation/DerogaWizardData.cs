/*
 * Carries a temperature, an expiry time and a one-way flag that only DisableDeroga sets, to true.
 */
using System;


namespace BrineNex.Mobile.Presentation.Derogation
{
    public class DerogaWizardData
    {
        public double Temperature { get; set; }


        public DateTime ExpireOn { get; set; }


        public bool DisableDerogaRequired { get; private set; }

        public void DisableDeroga()
        {
            DisableDerogaRequired = true;
        }

    }
}
