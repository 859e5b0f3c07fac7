/*
 * Hands the debug build's list of demo plants to the DemoEnvironment base class by overriding
 * DemoPlants.
 */
namespace BrineNex.Mobile.Demo
{
    using BrineNex.Mobile.Core;
    using System.Collections.Generic;

    public class DebugDemoEnvironment : DemoEnvironment
    {
        #region Public Properties
        public override IEnumerable<IDemoPlant> DemoPlants
        {
            get
            {
                // Because this is an iterator, each enumeration calls the factories again and
                // yields six new plant instances in this fixed order.
                yield return DemoPlant.Evo();
                yield return DemoPlant.HeatingPump();
                yield return DemoPlant.Hybrid();
                yield return DemoPlant.HeatingPumpNoDhw();
                yield return DemoPlant.Galileo();
                yield return DemoPlant.Buffer();
            }
        }
        #endregion Public Properties
    }
}
