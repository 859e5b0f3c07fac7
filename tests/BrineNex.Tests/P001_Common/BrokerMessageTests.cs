/*
 * Checks that a broker ping request, wrapped in an envelope and serialized to JSON, is parsed back
 * into its own type and that its Accept call reaches the matching visitor overload.
 */
using System;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Broker;
using Newtonsoft.Json;
using UtilsLite.Messaging;
using Xunit;

namespace BrineNex.Tests.P001_Common
{
    public class BrokerMessageTests
    {
        /// <summary>
        /// Records which Visit overload a message's Accept called, so one string tells which type's
        /// handler was reached.
        /// </summary>
        private class Visitor : IBrokerMessageVisitor
        {
            public string Seen;

            public Task Visit(PingRequest message) { Seen = "request"; return Task.CompletedTask; }

            public Task Visit(PingReply message) { Seen = "reply"; return Task.CompletedTask; }

            public Task Visit(WriteAccessNotification message) { Seen = "write access"; return Task.CompletedTask; }
        }

        [Fact]
        public async Task ReceivedPingRequest_IsParsedBackIntoItsType_AndReachesItsHandler()
        {
            // As the app does at start: broker messages are known by their simple type name.
            try { MessageTypeRegistry.Register<PingRequest>(t => t.Name); }
            catch (ArgumentException) { /* already registered by another test */ }

            // The parser can only rebuild the type from the envelope by the name registered above,
            // so the registration must come before this step.
            string json = JsonConvert.SerializeObject(MessageEnvelope.Create(new PingRequest()));
            MessageBase parsed = new MessageParser().TryParse(json, JsonConvert.DeserializeObject);

            var message = Assert.IsType<PingRequest>(parsed);
            var visitor = new Visitor();
            await ((BrokerMessage)message).Accept(visitor);
            Assert.Equal("request", visitor.Seen);
        }
    }
}
