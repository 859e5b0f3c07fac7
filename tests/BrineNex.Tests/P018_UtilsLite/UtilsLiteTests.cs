/*
 * Checks UtilsLite helpers: message envelopes written and read with DataContractJsonSerializer,
 * relative difference, a once-only settable value, and enum mapping by name or by registered
 * function. The static constructor registers the ping message under "p018." plus its type name.
 * That header is what the parser test swaps out to make a message unknown. Registrations here are
 * static and last for the rest of the process.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using UtilsLite;
using UtilsLite.Messaging;
using Xunit;

namespace BrineNex.Tests.P018_UtilsLite
{
    /// <summary>
    /// The data contract's member name "text" is the JSON key used for Text.
    /// </summary>
    [DataContract]
    public class P018PingMessage : MessageBase
    {
        [DataMember(Name = "text")]
        public string Text { get; set; }
    }

    /// <summary>
    /// Alpha and Beta have namesakes with equal values in eP018Dest; None and Gamma have none.
    /// </summary>
    public enum eP018Source { None = 0, Alpha = 1, Beta = 2, Gamma = 3 }

    public enum eP018Dest { Alpha = 1, Beta = 2 }

    public class UtilsLiteTests
    {
        static UtilsLiteTests()
        {
            MessageTypeRegistry.Register<P018PingMessage>(t => "p018." + t.Name);
        }

        /// <summary>
        /// Has the deserialize signature that MessageParser.TryParse takes as its callback.
        /// </summary>
        private static object _FromJson(string json, Type type)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return new DataContractJsonSerializer(type).ReadObject(stream);
            }
        }

        private static string _ToJson(object obj)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(obj.GetType()).WriteObject(stream, obj);
                // ToArray returns just the written bytes, whatever the buffer's capacity.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        [Fact]
        public void MessageParser_ReadsBackTheEnvelopedMessage_AndGivesNullForUnknownHeaders()
        {
            var json = _ToJson(MessageEnvelope.Create(new P018PingMessage { Text = "hello" }));
            var parser = new MessageParser();

            var parsed = Assert.IsType<P018PingMessage>(parser.TryParse(json, _FromJson));
            Assert.Equal("hello", parsed.Text);
            // Replacing the registered header name leaves a type no registration matches, so
            // parsing gives null.
            Assert.Null(parser.TryParse(json.Replace("p018.P018PingMessage", "p018.Unknown"), _FromJson));
            Assert.Null(parser.TryParse(string.Empty, _FromJson));
        }

        [Theory]
        [InlineData(0, -5, 1)]
        [InlineData(-10, -8, 0.2)]
        public void RelativeDifference_DividesByTheLargerMagnitude(double x, double y, double difference)
        {
            Assert.Equal(difference, MathEx.RelativeDifference(x, y), 9);
        }

        [Fact]
        public void SettableOnce_KeepsTheFirstValue_AndRefusesASecondSet()
        {
            // The constructor value can be read before initialization. Only the first
            // TryInitialize takes effect, the setter then throws, and Changed fires just for that
            // first set.
            var once = new SettableOnce<string>("initial");
            var changes = 0;
            once.Changed += (s, e) => changes++;

            Assert.Equal("initial", once.Value);
            Assert.True(once.TryInitialize("first"));
            Assert.False(once.TryInitialize("second"));
            Assert.Throws<InvalidOperationException>(() => once.Value = "third");
            Assert.Equal("first", (string)once);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void EnumMapper_MapsByRegisteredFunction_ElseByName()
        {
            // Beta maps by name. Gamma has no namesake, so it gives Invalid when false is passed
            // and throws with the default.
            Assert.Equal(eP018Dest.Beta, EnumMapper.Map(eP018Source.Beta).To<eP018Dest>());
            Assert.Equal(EnumHelper<eP018Dest>.Invalid, EnumMapper.Map(eP018Source.Gamma).To<eP018Dest>(false));
            Assert.ThrowsAny<Exception>(() => EnumMapper.Map(eP018Source.Gamma).To<eP018Dest>());

            // The function receives the by-name fallback and overrides only Gamma. The
            // registration stays for later tests in this process.
            EnumMapper.RegisterMappingFunc<eP018Source, eP018Dest>((s, fallback) => s == eP018Source.Gamma ? eP018Dest.Alpha : fallback);
            Assert.Equal(eP018Dest.Alpha, EnumMapper.Map(eP018Source.Gamma).To<eP018Dest>());
        }

        [Fact]
        public void EnumMapping_PairMadeAfterAnIgnore_IsNotReportedMissing()
        {
            // None is ignored and Gamma is paired explicitly. These are the two source values
            // without a namesake, so nothing is left reported missing.
            var mapping = new EnumMapping<eP018Dest, eP018Source>().Ignore(eP018Source.None);
            mapping.Pair(eP018Source.Gamma).With(eP018Dest.Beta);

            Assert.Empty(mapping.MissingMappings());
        }
    }
}
