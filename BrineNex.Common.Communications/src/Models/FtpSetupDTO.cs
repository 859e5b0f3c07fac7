/*
 * Connection settings for an FTP endpoint: host, port, user name, password and path; Port reads 0
 * if the payload omits it.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class FtpSetupDTO
    {
        [DataMember]
        public string Host { get; set; }

        [DataMember]
        public int Port { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string Path { get; set; }
    }
}
