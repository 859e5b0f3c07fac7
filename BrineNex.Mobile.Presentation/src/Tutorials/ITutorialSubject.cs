/*
 * Extends the tutorial lifecycle with a method returning Coords keyed by ePoi.
 */
using System.Collections.Generic;

namespace BrineNex.Mobile.Presentation.Tutorials
{
    public interface ITutorialSubject : ITutorialLifeCycle
    {
        Dictionary<ePoi, Coords> Pois();
    }
}
