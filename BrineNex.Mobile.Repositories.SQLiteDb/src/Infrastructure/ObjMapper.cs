/*
 * Copies a non-null source onto an existing destination with AutoMapper and returns that
 * destination. For a SequenceRecord mapped to a Sequence, it also rebuilds YValues by parsing the
 * record's stored text.
 */
using System.Globalization;
using System.Linq;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using AutoMapper;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure {
    class ObjMapper : IObjMapper {
        public TDestination Map<TSource, TDestination>(TSource source, TDestination destination) {
            Check
                .That<PreCondition>()
                .WithId("710201001215")
                .IsNotNull(source);

            Check
                .That<PreCondition>()
                .WithId("710201001216")
                .IsNotNull(destination);

            Mapper.Map(source, destination);

            // The cast goes through object because a generic parameter cannot be cast straight to
            // a concrete type.
            if (source is SequenceRecord && destination is Sequence) {
                var deviceHistory = (Sequence)(object)destination;
                var sequenceRecord = (SequenceRecord)(object)source;

                // Invariant culture makes "1.5;2" parse as 1.5 and 2 on any device locale, and a
                // malformed token makes decimal.Parse throw.
                deviceHistory.YValues = EnumerableEx
                    .FromCommaSeparatedString<decimal>(
                        sequenceRecord.YValuesAsCsv,
                        ';',
                        s => decimal.Parse(s, CultureInfo.InvariantCulture)
                    )
                    .ToList();
            }

            return destination;
        }
    }
}
