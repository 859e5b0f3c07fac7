using SQLite.Repos;
using System.Collections.Generic;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>Scenario</c> table.
    /// </summary>
    public interface IScenarioRepository : IRepository<Scenario>
    {
        /// <summary>
        /// Scenarios are keyed by name, so names must be unique across standard and user-defined
        /// scenarios.
        /// </summary>
        bool Remove(string name);
        Scenario TryGet(string name);
        Scenario Get(string name);
        /// <summary>
        /// Standard and UserDefined split the table, and StandardAndUserDefined returns both.
        /// </summary>
        IList<Scenario> Standard();
        /// <summary>
        /// These are the scenarios the user created.
        /// </summary>
        IList<Scenario> UserDefined();

        /// <summary>
        /// Retrieves all standard and user-defined scenarios that match the specified weekly plan with respect to the specified measurement system.
        /// </summary>
        /// <param name="weeklyPlan">Non-null weekly plan.</param>
        /// <param name="measurementSystem">Measurement system.</param>
        /// <returns>A possibly empty list of scenarios.</returns>
        /// <seealso cref="StandardAndUserDefined"/>
        IList<Scenario> Matching(Common.TimeProg.WeeklyPlan weeklyPlan, eMeasurementSystem measurementSystem);

        /// <summary>Retrieves all standard and user-defined scenarios.</summary>
        /// <returns>>A non-null possibly empty list of scenarios.</returns>
        IList<Scenario> StandardAndUserDefined();
    }
}
