/*
 * Supplies localized zone and virtual zone name strings and the hot-water and buffer names for
 * zone summaries, each read from string resources on access. Other members come from
 * TextProviderBase.
 */
using System;
using Android.App;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    public class ZoneSummaryTextProvider : TextProviderBase, IZoneSummaryTextProvider
    {
        public string ZoneNameFormatted => Application.Context.Resources.GetString(Resource.String.ZoneNameFormatted);
        public string VirtualZoneNameFormatted => Application.Context.Resources.GetString(Resource.String.VirtualZoneNameFormatted);
        public string DhwName => Application.Context.Resources.GetString(Resource.String.DhwName);
        public string BufferName => Application.Context.Resources.GetString(Resource.String.BufferName);
    }
}
