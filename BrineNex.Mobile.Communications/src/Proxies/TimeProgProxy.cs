/*
 * Fetches and updates weekly time programs on a gateway under the "v2/remote/timeProgs" path. Both
 * calls append a query string that carries the UsMeasurementSystem setting available to this
 * proxy. GetTimeProgs sends the requested ids as a comma-separated list of DTO ids and returns the
 * server's dictionary unchanged. SetTimeProg posts only the new weekly plan, keyed in the path by
 * the numeric program id, with no old value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class TimeProgProxy : ProxyBase, ITimeProgProxy
    {
        #region ITimeProgProxy Implementation

        /// <summary>
        /// Get the time program(s) from the server
        /// </summary>
        /// <param name="authToken">Authentication token</param>
        /// <param name="gatewayId">The identifier of the wifi gateway</param>
        /// <param name="progIds">Identifier of the time programs to query</param>
        /// <param name="cancellationToken">Cancellation signal/token</param>
        /// <returns>A task with the resulting Dictionary of program id and the wekkly program</returns>
        public Task<ProxyResult<Dictionary<eProgId, PackedWeeklyPlanDTO>>> GetTimeProgs( AuthToken authToken, 
                                                                                                    string gatewayId, 
                                                                                                         IEnumerable<eProgId> progIds,
                                                                                                         CancellationToken cancellationToken)
        {
            // Each id must be a defined eProgId. The sequence is read here and again when the path
            // is built, so a lazily produced sequence is evaluated twice.
            Check.That<PreCondition>()
                .WithId( "710201000543" ).IsNotNull( authToken )
                .WithId( "710201000544" ).IsTrue( authToken.Authenticated )
                .WithId( "710201000545" ).IsNotNullOrEmpty( gatewayId )
                .WithId( "710201000546" ).IsNotNull( progIds )
                .WithId( "710201000547" ).IsTrue( progIds.All( EnumHelper<eProgId>.Contains ) );

            // The query is concatenated after the path when the request is created, so every GET
            // carries the measurement-system setting.
            var query = QueryStringBuilder().UsMeasurementSystem( UsMeasurementSystem );
            // Ids are mapped to eProgIdDTO and joined with commas, giving one path segment that
            // holds all the requested programs.
            var url = "v2/remote/timeProgs/{0}/{1}".FormatMe( gatewayId,
                                                                    progIds.Select( x => x.Map().To<eProgIdDTO>() )
                                                                            .ToCommaSeparatedString() );
           
            // No post-processing: whatever dictionary the server returns, including on failure, is
            // handed back to the caller directly.
            return Factory._.Create<Dictionary<eProgId, PackedWeeklyPlanDTO>>( url + query )
                            .ExecuteGetAsync( authToken, cancellationToken );
        }

        /// <summary>
        /// The caller supplies only the new plan; unlike the BSB variant, no old plan is taken or
        /// sent.
        /// </summary>
        public Task<ProxyResult<Null>> SetTimeProg( AuthToken authToken,
                                                       string gatewayId,
                                                       eProgId progId,
                                                       PackedWeeklyPlanDTO packedWeeklyPlan, 
                                                       CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId( "710201000548" ).IsNotNull( authToken )
                .WithId( "710201000549" ).IsTrue( authToken.Authenticated )
                .WithId( "710201000550" ).IsNotNullOrEmpty( gatewayId )
                .WithId( "710201000551" ).IsNotNull( packedWeeklyPlan );

            // Writes carry the same measurement-system query as reads, so the posted plan is sent
            // with the same units setting.
            var query = QueryStringBuilder().UsMeasurementSystem( UsMeasurementSystem );
            // The path segment is the raw integer value of progId, not the mapped eProgIdDTO that
            // GetTimeProgs uses.
            var url = "v2/remote/timeProgs/{0}/{1}".FormatMe( gatewayId, (int)progId );
            // The plan itself is the POST body, with no change wrapper around it.
            return Factory._.Create<Null>( url + query )
                            .ExecutePostAsync( authToken, packedWeeklyPlan, cancellationToken );
        }

        #endregion
    }
}
