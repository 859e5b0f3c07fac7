/*
 * Data-contract root type that every registrable message must derive from.
 */
using System.Runtime.Serialization;

namespace UtilsLite.Messaging
{
   [DataContract]
   public abstract class MessageBase
   {

   }
}
