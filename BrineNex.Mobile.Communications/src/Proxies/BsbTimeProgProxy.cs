/*
 * Fetches and updates weekly time programs on a gateway. GetTimeProgs puts the requested program
 * ids into the path as a comma-separated list of DTO ids. On success it copies the returned
 * dictionary and adds a mirror entry for each program: every heating program is filed under its
 * cooling id and every cooling program under its heating id. It then returns a new result with the
 * original success flag and status code; a failed result is passed back untouched. SetTimeProg
 * posts the new and old weekly plans to a path keyed by the numeric program id.
 */
using System;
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
    public class BsbTimeProgProxy : ProxyBase, IBsbTimeProgProxy
    {
        #region IBsbTimeProgProxy Implementation

        /// <summary>
        /// Get the time program(s) from the server
        /// </summary>
        /// <param name="authToken">Authentication token</param>
        /// <param name="gatewayId">The identifier of the wifi gateway</param>
        /// <param name="progIds">Identifier of the time programs to query</param>
        /// <param name="cancellationToken">Cancellation signal/token</param>
        /// <returns>A task with the resulting Dictionary of program id and the wekkly program</returns>
        public async Task<ProxyResult<Dictionary<eProgId, PackedWeeklyPlanDTO>>> GetTimeProgs( AuthToken authToken, 
                                                                                                    string gatewayId, 
                                                                                                         IEnumerable<eProgId> progIds,
                                                                                                         CancellationToken cancellationToken)
        {
            // Every requested id must be a defined eProgId. progIds is enumerated here and again
            // when the URL is built, so the caller should pass a sequence that can be read twice.
            Check.That<PreCondition>()
                .WithId( "161103115056" ).IsNotNull( authToken )
                .WithId( "161103115059" ).IsTrue( authToken.Authenticated )
                .WithId( "161103115102" ).IsNotNullOrEmpty( gatewayId )
                .WithId( "161103115105" ).IsNotNull( progIds )
                .WithId( "161103115108" ).IsTrue( progIds.All( EnumHelper<eProgId>.Contains ) );

            // Ids are mapped to eProgIdDTO before they are joined, so the path carries the wire
            // ids, while the response is read back keyed by eProgId.
            var url = "v2/remote/bsbTimeProgs/{0}/{1}".FormatMe( gatewayId,
                                                                    progIds.Select( x => x.Map().To<eProgIdDTO>() )
                                                                            .ToCommaSeparatedString() );
            var result = await Factory._.Create<Dictionary<eProgId, PackedWeeklyPlanDTO>>( url )
                            .ExecuteGetAsync( authToken, cancellationToken );

            // Only a successful result is expanded; on failure the original result is returned as
            // is.
            if ( result.Success )
            {
                // The mirror entries go into a copy because adding keys to result.Result while the
                // foreach below enumerates it would make the Dictionary enumerator throw
                // InvalidOperationException.
                var data = _Clone( result.Result );
                foreach (var kvp in result.Result)
                {
                    // if this is a heating program - clone it also for cooling program as BSB doesn't have a separatae time programs
                    //    for heating vs cooling. The same infrastructure is shared between both
                    if (kvp.Key.IsHeatingProg())
                    {
                        // Example: if the server returns only a heating program, data ends up
                        // holding that plan under both the heating id and its cooling counterpart.
                        var coolingProg = kvp.Key.ToCoolingProg();
                        // The indexer, unlike Add, replaces any entry already under that id
                        // instead of throwing, so an id that was also returned by the server is
                        // overwritten rather than causing an error.
                        data[coolingProg] = kvp.Value;
                    }

                    // if this is a cooling program - clone it for heating program too 
                    if (kvp.Key.IsCoolingProg())
                    {
                        var heatingProg = kvp.Key.ToHeatingProg();
                        data[heatingProg] = kvp.Value;
                    }
                }

                // The returned result keeps the server's success flag and status code but carries
                // the expanded dictionary.
                return new ProxyResult<Dictionary<eProgId, PackedWeeklyPlanDTO>>( result.Success, result.StatusCode, data );
            }

            return result;
        }

        public Task<ProxyResult<Null>> SetTimeProg( AuthToken authToken,
                                                       string gatewayId,
                                                       eProgId progId,
                                                       PackedWeeklyPlanDTO newWeeklyPlan,
                                                       PackedWeeklyPlanDTO oldWeeklyPlan,
                                                       CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId( "161103115112" ).IsNotNull( authToken )
                .WithId( "161103115115" ).IsTrue( authToken.Authenticated )
                .WithId( "161103115119" ).IsNotNullOrEmpty( gatewayId )
                .WithId( "161103115122" ).IsNotNull( newWeeklyPlan )
                .WithId( "161103115348" ).IsNotNull( oldWeeklyPlan );

            // Here the program id goes into the path as its raw integer value, not through the
            // eProgIdDTO mapping that GetTimeProgs uses.
            var url = "v2/remote/bsbTimeProgs/{0}/{1}".FormatMe( gatewayId, (int)progId );
            var method = Factory._.Create<Null>( url );
            // The body wraps both plans in a ChangeValueDTO, so the server receives the previous
            // plan alongside the new one.
            var changeValueDTO = new ChangeValueDTO<PackedWeeklyPlanDTO>().WithNewValue( newWeeklyPlan ).WithOldValue( oldWeeklyPlan );
            return method.ExecutePostAsync( authToken, changeValueDTO, cancellationToken );
        }

        #endregion

        /// <summary>
        /// Copies every key and value into a new dictionary presized to the source count; the
        /// values are carried over as they are, not duplicated.
        /// </summary>
        private static Dictionary<eProgId, PackedWeeklyPlanDTO> _Clone( Dictionary<eProgId, PackedWeeklyPlanDTO> dictionary )
        {
            var clone = new Dictionary<eProgId, PackedWeeklyPlanDTO>( dictionary.Count );
            dictionary.Each( x => clone.Add( x.Key, x.Value ) ); // simple cloning as all dependencies are immutable
            return clone;
        }
    }
}
