/*
 * Parses an XML Wi-Fi access-point configuration into a WiFiConfig. The root must be apconfig.
 * Each param child is dispatched by its id attribute to a setter registered in the constructor,
 * which reads the value child as a single value or a list, or reads the options child as a set of
 * selectable options. Unknown ids are skipped. A param without an id, or an exception at document
 * level, makes the whole parse return null; a failure inside one field's helper leaves only that
 * field null.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Xml;
using BrineNex.Mobile.WiFiConfiguration;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;
using System.Xml.Linq;

namespace BrineNex.Mobile.Bridge.WiFiConfiguration

{
    public class WiFiConfigParser : DiagnosableObject, IWiFiConfigParser
    {
        /// <summary>
        /// Maps each param id to the setter that fills the matching WiFiConfig property; the keys
        /// are matched case-sensitively.
        /// </summary>
        private readonly Dictionary<string, Action<XElement, WiFiConfig>> m_elemParsers = new Dictionary<string, Action<XElement, WiFiConfig>>();

        /// <summary>
        /// Each block registers one id, and Add throws on a duplicate key, so every id must stay
        /// unique.
        /// </summary>
        public WiFiConfigParser()
        {
            {
                var key = "SSID";
                m_elemParsers.Add(key, (elem, config) => { config.Ssid = _TryParseOption<string>(elem); });
            }
            {
                var key = "PWD";
                m_elemParsers.Add(key, (elem, config) => { config.Password = _TryParse<string>(elem); });
            }

            {
                var key = "Dhcp";
                m_elemParsers.Add(key, (elem, config) => { config.Dhcp = _TryParseOption<eWiFiDhcp>(elem); });
            }

            {
                var key = "IP";
                // IP, Mask, GW and DNS write through config.IpConfig. If it were null, the
                // exception would escape the setter and TryParse would return null.
                m_elemParsers.Add(key, (elem, config) => { config.IpConfig.Address = _TryParse<IpAddress>(elem); });
            }

            {
                var key = "Mask";
                m_elemParsers.Add(key, (elem, config) => { config.IpConfig.NetworkMask = _TryParse<IpAddress>(elem); });
            }

            {
                var key = "GW";
                m_elemParsers.Add(key, (elem, config) => { config.IpConfig.Gateway = _TryParse<IpAddress>(elem); });
            }

            {
                var key = "DNS";
                m_elemParsers.Add(key, (elem, config) => { config.IpConfig.Dns = _TryParse<IpAddress>(elem); });
            }
            {
                var key = "KEY";
                m_elemParsers.Add(key, (elem, config) => { config.Key = _TryParse<string>(elem); });
            }

            {
                var key = "GTW_Serial";
                m_elemParsers.Add(key, (elem, config) => { config.GatewaySerial = _TryParse<string>(elem); });
            }

            {
                var key = "Auth";
                // Auth and Rssi take every value child; the other ids read only the first one.
                m_elemParsers.Add(key, (elem, config) => { config.AuthList = _TryParseList<eWiFiAuth>(elem); });
            }

            {
                var key = "Rssi";
                m_elemParsers.Add(key, (elem, config) => { config.RssiList = _TryParseList<double>(elem); });

            }

            {
                var key = "GTW_MAC";
                m_elemParsers.Add(key, (elem, config) => { config.GatewayMacAddress = _TryParse<string>(elem); });
            }

            {
                var key = "FamilyName";
                m_elemParsers.Add(key, (elem, config) => { config.FamilyName = _TryParse<string>(elem); });
            }
        }

        /// <summary>
        /// Reads the first value child and returns null when it is absent or when conversion
        /// throws, reporting the exception. Strings are returned as they stand, without trimming;
        /// other types go through ConvertTo.
        /// </summary>
        private T _TryParse<T>(XContainer elem) where T : class
        {
            try
            {
                var elemData = elem.Element("value");
                if (elemData == null)
                {
                    return null;
                }

                if (typeof(T) == typeof(string))
                {
                    return (T)(object)elemData.Value;
                }
                return elemData.Value.ConvertTo<T>();
            }
            catch (Exception x)
            {
                ExceptionManager.Manage(x);
                return null;
            }
        }

        /// <summary>
        /// Collects every value child in document order, so a param with none gives an empty list
        /// rather than null. Doubles use double.Parse with the current culture's number format, and
        /// any conversion error makes the whole list null.
        /// </summary>
        private List<T> _TryParseList<T>(XContainer elem)
        {
            try
            {
                var result = new List<T>();
                foreach (var x in elem.Elements("value"))
                {
                    if (typeof(T) == typeof(string))
                    {
                        result.Add((T)(object)x.Value);
                    }
                    else if (typeof(T) == typeof(double))
                    {
                        result.Add((T)(object)double.Parse(x.Value));
                    }
                    else
                    {
                        result.Add(x.Value.ConvertTo<T>());
                    }
                }
                return result;
            }
            catch (Exception x)
            {
                ExceptionManager.Manage(x);
                return null;
            }
        }

        /// <summary>
        /// Builds the option set from the value attributes of the option elements, marks it
        /// hex-encoded only when the encoding attribute is exactly hex, and selects the value child
        /// if present. A missing options element, or any option without a value attribute, yields
        /// null for the whole field.
        /// </summary>
        private WiFiCfgOption<T> _TryParseOption<T>(XContainer elem)
        {
            try
            {
                var options = elem.Element("options");
                if (options == null)
                {
                    return null;
                }

                var wIFiCfgOption = new WiFiCfgOption<T>();
                var encoding = options.Attribute("encoding");

                if (encoding != null && encoding.Value == "hex")
                {
                    wIFiCfgOption.IsHexEncoded = true;
                }

                foreach (var x in options.Elements("option"))
                {
                    var value = x.Attribute("value");
                    if (value == null)
                    {
                        return null;
                    }
                    wIFiCfgOption.AddOption(value.Value);
                }

                var selectedValue = elem.Element("value");
                if (selectedValue != null)
                {
                    wIFiCfgOption.SetValue(selectedValue.Value);
                }
                return wIFiCfgOption;
            }
            catch (Exception x)
            {
                ExceptionManager.Manage(x);
                return null;
            }
        }

        /// <summary>
        /// DTD processing is ignored and no resolver is set, so external entities are not fetched.
        /// For example, a param with id Rssi holding value children -40 and -55 sets RssiList to
        /// [-40, -55].
        /// </summary>
        public WiFiConfig TryParse(Stream stream)
        {
            try
            {
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                var root = XDocument.Load(XmlReader.Create(stream, readerSettings)).Element("apconfig");
                if (root == null)
                {
                    return null;
                }

                var parameters = root.Elements("param");
                var config = new WiFiConfig();
                foreach (var x in parameters)
                {
                    var id = x.Attribute("id");
                    if (id == null)
                    {
                        // One param without an id discards everything parsed so far.
                        return null;
                    }
                    var key = id.Value;
                    if (m_elemParsers.TryGetValue(key, out var elemParser))
                    {
                        elemParser(x, config);
                    }
                }
                return config;
            }
            catch (Exception x)
            {
                ExceptionManager.Manage(x);
                return null;
            }
        }
    }
}
