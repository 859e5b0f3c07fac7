// Stand-in for the cloud API (not rebuilt here): the measurement system of the temperatures it reports
// and reads. The gateways keep them in °C; a call names the system the app shows (the query's umsys,
// "si" or "us", which the app's proxies set from the plant's measurement system), and the cloud answers
// and reads that call's temperatures in it: in °F, a temperature is °C × 9/5 + 32 and a step × 9/5, in
// tenths of a degree as the app's own unit-of-measure converters count them; one sent in °F is kept in
// hundredths of a °C, so that it reads back as sent. A call with no umsys (the BSB calls, whose screens
// show °C) is answered in °C.
using System;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn
{
    public static class Units
    {
        /// <summary>Whether the call asks for US customary units (umsys=us).</summary>
        public static bool Us(Call call) => string.Equals(call.Query("umsys"), "us", StringComparison.OrdinalIgnoreCase);

        /// <summary>A temperature kept in °C as the call reports it.</summary>
        public static JToken Temperature(Call call, JToken celsius) =>
            !Us(call) || _IsNull(celsius) ? celsius : Math.Round((decimal)celsius * 9 / 5 + 32, 1);

        /// <summary>A temperature the call sent, in °C as it is kept.</summary>
        public static JToken Celsius(Call call, JToken sent) =>
            !Us(call) || _IsNull(sent) ? sent : Math.Round(((decimal)sent - 32) * 5 / 9, 2);

        /// <summary>Whether a data item (DataItemDTO) is a temperature: its unit is °C.</summary>
        public static bool IsTemperature(JToken item) => (string)item["unit"] == "°C";

        /// <summary>A data item as the call reports it: a temperature's value, min and max, its step and unit.</summary>
        public static JObject Item(Call call, JObject item)
        {
            if (!Us(call) || !IsTemperature(item)) return item;
            var reported = (JObject)item.DeepClone();
            // A timed item that is not running (a derogation with no end) keeps its 0 for none.
            var off = item.ContainsKey("expiresOn") && _IsNull(item["expiresOn"]);
            foreach (var name in new[] { "value", "min", "max" }) if (name != "value" || !off) reported[name] = Temperature(call, item[name]);
            if (!_IsNull(item["step"])) reported["step"] = (decimal)item["step"] * 9 / 5;
            reported["unit"] = "°F";
            return reported;
        }

        private static bool _IsNull(JToken value) => value == null || value.Type == JTokenType.Null;
    }
}
