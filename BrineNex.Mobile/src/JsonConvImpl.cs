/*
 * Converts the app's transfer objects, its stored account record and its saved view state to and
 * from JSON by hand, using a streaming Newtonsoft JsonTextReader and JsonTextWriter. RegisterAll
 * gives each type's parse and serialize method to JsonParserRegistry and JsonSerializerRegistry.
 * Nested values are parsed by asking the shared IJsonParser for the nested type, so those parse
 * paths depend on the registrations being in place. Each parser creates a fresh object, walks
 * tokens until its own EndObject, matches keys by exact string and skips JSON nulls, which leaves
 * those properties at their constructor values. Each serializer writes the same keys, leaves out
 * null strings, lists and nested objects, and calls nested serializers directly rather than
 * through the registry.
 */
namespace BrineNex.Mobile
{
    using BrineNex.Common.Communications.Models;
    using BrineNex.Common.Communications.Models.Remote;
    using BrineNex.Common.Communications.Models.Remote.TimeProg;
    using BrineNex.Mobile.Entities.Cryptography;
    using BrineNex.Mobile.Presentation.DroidViewStates;
    using JsonGen;
    using Newtonsoft.Json;
    using System;
    using static BrineNex.Mobile.Entities.Cryptography.SecureStoreAccount;

    /// <summary>
    /// Registry of hand-written JSON readers and writers for the app's transfer and state types.
    /// Each type gets one Parse_ and one Serialize_ method. The property names used in both must
    /// stay identical, or a value written by one side is silently dropped by the other.
    /// </summary>
    public static class JsonConvImpl
    {
    /// <summary>
    /// Must run before any registry lookup for these types. Both the parser and the serializer have
    /// to be registered, or that direction has no handler for the type.
    /// </summary>
    public static void RegisterAll()
    {
            //
            // BrineNex.Common.Communications.Models.AccountDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_AccountDTO);
            // The parser's type comes from the method group's return type. The serializer names
            // its type explicitly, and that type must match the method's first parameter.
            JsonSerializerRegistry.Register<AccountDTO>(Serialize_BrineNex_Common_Communications_Models_AccountDTO);

            //
            // BrineNex.Common.Communications.Models.BusErrorDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_BusErrorDTO);
            // Registered as a pair like the other types. No parse method in this class asks for
            // BusErrorDTO as a nested value, so these two entries only serve callers that look the
            // type up directly in the registries.
            JsonSerializerRegistry.Register<BusErrorDTO>(Serialize_BrineNex_Common_Communications_Models_BusErrorDTO);

            //
            // BrineNex.Common.Communications.Models.CountryDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_CountryDTO);
            // CountryDTO is not nested inside any other type handled here. Both entries exist only
            // for direct lookups by callers of the two registries.
            JsonSerializerRegistry.Register<CountryDTO>(Serialize_BrineNex_Common_Communications_Models_CountryDTO);

            //
            // BrineNex.Common.Communications.Models.DataItemDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_DataItemDTO);
            // The GetDataItemsReply parser asks the parser for its elements through
            // ParseArray<DataItemDTO>, so that array parse relies on the parser entry made here.
            // The reply's serializer calls the DataItemDTO serializer method directly and does not
            // use this serializer entry.
            JsonSerializerRegistry.Register<DataItemDTO>(Serialize_BrineNex_Common_Communications_Models_DataItemDTO);

            //
            // BrineNex.Common.Communications.Models.DataItemIdentifierDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_DataItemIdentifierDTO);
            // The GetDataItemsRequest_V2 parser reads its items with
            // ParseArray<DataItemIdentifierDTO>, so this parser entry backs that array. The
            // request's serializer calls the identifier serializer by name instead.
            JsonSerializerRegistry.Register<DataItemIdentifierDTO>(Serialize_BrineNex_Common_Communications_Models_DataItemIdentifierDTO);

            //
            // BrineNex.Common.Communications.Models.GatewayInfoDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_GatewayInfoDTO);
            // GatewayInfoDTO has no nested types and is not nested anywhere in this class. Its
            // entries only serve direct lookups.
            JsonSerializerRegistry.Register<GatewayInfoDTO>(Serialize_BrineNex_Common_Communications_Models_GatewayInfoDTO);

            //
            // BrineNex.Common.Communications.Models.GmapsCountryBoundsDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_GmapsCountryBoundsDTO);
            // The AccountDTO parser reads its CountryBounds value through
            // parser.Parse<GmapsCountryBoundsDTO>, so that nested read relies on this parser
            // entry. The AccountDTO serializer calls the bounds serializer by name and does not go
            // through this registration.
            JsonSerializerRegistry.Register<GmapsCountryBoundsDTO>(Serialize_BrineNex_Common_Communications_Models_GmapsCountryBoundsDTO);

            //
            // BrineNex.Common.Communications.Models.LocationDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_LocationDTO);
            // The RemoteLitePlantDTO parser requests its location through
            // parser.Parse<LocationDTO>, which is why this type is registered even though few
            // callers may ask for it on its own.
            JsonSerializerRegistry.Register<LocationDTO>(Serialize_BrineNex_Common_Communications_Models_LocationDTO);

            //
            // BrineNex.Common.Communications.Models.LoginRequestDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_LoginRequestDTO);
            // LoginRequestDTO is a top-level payload here. Its nested appInfo value is read
            // through the MobileAppInfoDTO entry registered a few lines below.
            JsonSerializerRegistry.Register<LoginRequestDTO>(Serialize_BrineNex_Common_Communications_Models_LoginRequestDTO);

            //
            // BrineNex.Common.Communications.Models.LoginResultDTO_V2
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_LoginResultDTO_V2);
            // A login result nests an AccountDTO, which in turn nests GmapsCountryBoundsDTO.
            // Parsing a full login result therefore goes through three parser entries of this
            // method.
            JsonSerializerRegistry.Register<LoginResultDTO_V2>(Serialize_BrineNex_Common_Communications_Models_LoginResultDTO_V2);

            //
            // BrineNex.Common.Communications.Models.MobileAppInfoDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_MobileAppInfoDTO);
            // Requested by the LoginRequestDTO parser for its appInfo value through
            // parser.Parse<MobileAppInfoDTO>.
            JsonSerializerRegistry.Register<MobileAppInfoDTO>(Serialize_BrineNex_Common_Communications_Models_MobileAppInfoDTO);

            //
            // BrineNex.Common.Communications.Models.MobileAppRegistrationDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_MobileAppRegistrationDTO);
            // The device registration payload has no nested objects, so only these two entries are
            // involved in reading or writing it.
            JsonSerializerRegistry.Register<MobileAppRegistrationDTO>(Serialize_BrineNex_Common_Communications_Models_MobileAppRegistrationDTO);

            //
            // BrineNex.Common.Communications.Models.MobileDeviceEventDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_MobileDeviceEventDTO);
            // A device event nests MobileDeviceInfoDTO, so reading a complete event also needs the
            // MobileDeviceInfoDTO parser entry registered next.
            JsonSerializerRegistry.Register<MobileDeviceEventDTO>(Serialize_BrineNex_Common_Communications_Models_MobileDeviceEventDTO);

            //
            // BrineNex.Common.Communications.Models.MobileDeviceInfoDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_MobileDeviceInfoDTO);
            // Requested by the MobileDeviceEventDTO parser for its deviceInfo value.
            JsonSerializerRegistry.Register<MobileDeviceInfoDTO>(Serialize_BrineNex_Common_Communications_Models_MobileDeviceInfoDTO);

            //
            // BrineNex.Common.Communications.Models.NewMobileAppUserSessionDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_NewMobileAppUserSessionDTO);
            // The session payload is flat and has no nested objects. Its keys are the PascalCase
            // property names themselves.
            JsonSerializerRegistry.Register<NewMobileAppUserSessionDTO>(Serialize_BrineNex_Common_Communications_Models_NewMobileAppUserSessionDTO);

            //
            // BrineNex.Common.Communications.Models.Remote.GetDataItemsReply
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_Remote_GetDataItemsReply);
            // Parsing a reply reaches RemotePlantFeaturesDTO, ZoneDTO, VirtualZoneInfoDTO and
            // DataItemDTO through the parser. All four must be registered for a full reply to
            // parse.
            JsonSerializerRegistry.Register<GetDataItemsReply>(Serialize_BrineNex_Common_Communications_Models_Remote_GetDataItemsReply);

            //
            // BrineNex.Common.Communications.Models.Remote.GetDataItemsRequest_V2
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_Remote_GetDataItemsRequest_V2);
            // Parsing a request reaches DataItemIdentifierDTO for its items and
            // RemotePlantFeaturesDTO for its features.
            JsonSerializerRegistry.Register<GetDataItemsRequest_V2>(Serialize_BrineNex_Common_Communications_Models_Remote_GetDataItemsRequest_V2);

            //
            // BrineNex.Common.Communications.Models.Remote.RemoteLitePlantDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_Remote_RemoteLitePlantDTO);
            // A lite plant nests a LocationDTO, whose parser entry is registered above.
            JsonSerializerRegistry.Register<RemoteLitePlantDTO>(Serialize_BrineNex_Common_Communications_Models_Remote_RemoteLitePlantDTO);

            //
            // BrineNex.Common.Communications.Models.Remote.RemotePlantFeaturesDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_Remote_RemotePlantFeaturesDTO);
            // RemotePlantFeaturesDTO is nested in both GetDataItemsReply and
            // GetDataItemsRequest_V2. Both of those parsers request it through
            // parser.Parse<RemotePlantFeaturesDTO>.
            JsonSerializerRegistry.Register<RemotePlantFeaturesDTO>(Serialize_BrineNex_Common_Communications_Models_Remote_RemotePlantFeaturesDTO);

            //
            // BrineNex.Common.Communications.Models.Remote.SystemStateDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_Remote_SystemStateDTO);
            // SystemStateDTO only holds a list of Int32. Its array parse asks the parser for Int32
            // elements and needs no other entry from this class.
            JsonSerializerRegistry.Register<SystemStateDTO>(Serialize_BrineNex_Common_Communications_Models_Remote_SystemStateDTO);

            //
            // BrineNex.Common.Communications.Models.Remote.TimeProg.PackedDailyPlanDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedDailyPlanDTO);
            // Requested by the PackedWeeklyPlanDTO parser through ParseArray<PackedDailyPlanDTO>.
            JsonSerializerRegistry.Register<PackedDailyPlanDTO>(Serialize_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedDailyPlanDTO);

            //
            // BrineNex.Common.Communications.Models.Remote.TimeProg.PackedDaySliceDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedDaySliceDTO);
            // Requested by the PackedDailyPlanDTO parser through ParseArray<PackedDaySliceDTO>. It
            // is the innermost level of the time-program chain.
            JsonSerializerRegistry.Register<PackedDaySliceDTO>(Serialize_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedDaySliceDTO);

            //
            // BrineNex.Common.Communications.Models.Remote.TimeProg.PackedWeeklyPlanDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedWeeklyPlanDTO);
            // The weekly plan is the outer level of the time-program chain. Parsing it goes weekly
            // plan, then daily plans, then slices, with the optional pilot extras on the side.
            JsonSerializerRegistry.Register<PackedWeeklyPlanDTO>(Serialize_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedWeeklyPlanDTO);

            //
            // BrineNex.Common.Communications.Models.Remote.TimeProg.PilotExtrasDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_Remote_TimeProg_PilotExtrasDTO);
            // Requested by the PackedWeeklyPlanDTO parser for its "pilot" value.
            JsonSerializerRegistry.Register<PilotExtrasDTO>(Serialize_BrineNex_Common_Communications_Models_Remote_TimeProg_PilotExtrasDTO);

            //
            // BrineNex.Common.Communications.Models.Remote.VirtualZoneInfoDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_Remote_VirtualZoneInfoDTO);
            // Requested by the ZoneDTO parser for its "virtInfo" value.
            JsonSerializerRegistry.Register<VirtualZoneInfoDTO>(Serialize_BrineNex_Common_Communications_Models_Remote_VirtualZoneInfoDTO);

            //
            // BrineNex.Common.Communications.Models.Remote.ZoneDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_Remote_ZoneDTO);
            // Requested by the RemotePlantFeaturesDTO parser through ParseArray<ZoneDTO>.
            JsonSerializerRegistry.Register<ZoneDTO>(Serialize_BrineNex_Common_Communications_Models_Remote_ZoneDTO);

            //
            // BrineNex.Common.Communications.Models.RemoteControlDTO
            //

            JsonParserRegistry.Register(Parse_BrineNex_Common_Communications_Models_RemoteControlDTO);
            // RemoteControlDTO only carries two optional timestamps and is not nested in any other
            // type here.
            JsonSerializerRegistry.Register<RemoteControlDTO>(Serialize_BrineNex_Common_Communications_Models_RemoteControlDTO);

            //
            // BrineNex.Mobile.Entities.Cryptography.SecureStoreAccount
            //

            JsonParserRegistry.Register(Parse_BrineNex_Mobile_Entities_Cryptography_SecureStoreAccount);
            // SecureStoreAccount and its nested Props are registered separately, because Props is
            // parsed through the registry via parser.Parse<Props>.
            JsonSerializerRegistry.Register<SecureStoreAccount>(Serialize_BrineNex_Mobile_Entities_Cryptography_SecureStoreAccount);

            //
            // BrineNex.Mobile.Entities.Cryptography.SecureStoreAccount.Props
            //

            JsonParserRegistry.Register(Parse_BrineNex_Mobile_Entities_Cryptography_SecureStoreAccount_Props);
            // Props is reachable unqualified through the static using of SecureStoreAccount at the
            // top of the file.
            JsonSerializerRegistry.Register<Props>(Serialize_BrineNex_Mobile_Entities_Cryptography_SecureStoreAccount_Props);

            //
            // BrineNex.Mobile.Presentation.DroidViewStates.HomeZoneFragmentState
            //

            JsonParserRegistry.Register(Parse_BrineNex_Mobile_Presentation_DroidViewStates_HomeZoneFragmentState);
            // The fragment state nests a SerializablePointF, which is registered right after it.
            JsonSerializerRegistry.Register<HomeZoneFragmentState>(Serialize_BrineNex_Mobile_Presentation_DroidViewStates_HomeZoneFragmentState);

            //
            // BrineNex.Mobile.Presentation.DroidViewStates.SerializablePointF
            //

            JsonParserRegistry.Register(Parse_BrineNex_Mobile_Presentation_DroidViewStates_SerializablePointF);
            // Requested by the HomeZoneFragmentState parser through
            // parser.Parse<SerializablePointF>.
            JsonSerializerRegistry.Register<SerializablePointF>(Serialize_BrineNex_Mobile_Presentation_DroidViewStates_SerializablePointF);
        }
        /// <summary>
        /// Expects the reader on the object's opening token. The first Read inside the loop then
        /// moves to the first property name, and the loop stops at the matching EndObject.
        /// </summary>
        public static AccountDTO Parse_BrineNex_Common_Communications_Models_AccountDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Created before any token is read, so an empty object {} returns this instance with
            // every property at its constructor value. A key that appears twice is assigned twice,
            // and the last value wins.
            AccountDTO obj = new AccountDTO();
            // Stops at EndObject or at end of input. Either way the partly filled object is
            // returned, so any property that was missing keeps its constructor default.
            while (reader.Read())
            {
                // Each pass of the loop looks at one token. The reads inside the switch move the
                // reader further, so one pass can use up both a property name and its value.
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                // Only property-name tokens are matched. Any other token reached here is passed
                // over without assigning anything.
                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    // Names are matched case-sensitively and exactly. A name that matches no case
                    // is ignored, and the loop moves on to its value token.
                    switch (propertyName)
                    {
                        case "FirstName":
                            // Moves from the property name onto its value, so the primitive parser
                            // reads the value and not the name.
                            reader.Read(); tokenType = reader.TokenType;
                            // Skipping here leaves the property at its default. The loop's next
                            // Read carries on with the following token.
                            if (tokenType == JsonToken.Null) continue;
                            obj.FirstName = parser.ParsePrimitive<String>(reader);
                            break;
                        case "LastName":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // A JSON empty string is not a Null token. It passes the check and
                            // reaches the parser, whereas a null is skipped and leaves the
                            // property untouched.
                            obj.LastName = parser.ParsePrimitive<String>(reader);
                            break;
                        case "OldPassword":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The three password fields are read one by one as plain strings.
                            // Nothing in this parser compares NewPassword with ConfirmPassword or
                            // requires OldPassword to be present.
                            obj.OldPassword = parser.ParsePrimitive<String>(reader);
                            break;
                        case "NewPassword":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.NewPassword = parser.ParsePrimitive<String>(reader);
                            break;
                        case "ConfirmPassword":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.ConfirmPassword = parser.ParsePrimitive<String>(reader);
                            break;
                        case "Email":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.Email = parser.ParsePrimitive<String>(reader);
                            break;
                        case "SecondaryEmail":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // SecondaryEmail is read independently of Email. A payload may carry
                            // either one without the other.
                            obj.SecondaryEmail = parser.ParsePrimitive<String>(reader);
                            break;
                        case "Role":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Role arrives as free text and is stored as it stands. No list of
                            // allowed values is checked here.
                            obj.Role = parser.ParsePrimitive<String>(reader);
                            break;
                        case "Phone":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.Phone = parser.ParsePrimitive<String>(reader);
                            break;
                        case "MobilePhone":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Phone and MobilePhone come from separate keys. A payload with only
                            // one of them leaves the other at its constructor value.
                            obj.MobilePhone = parser.ParsePrimitive<String>(reader);
                            break;
                        case "CountryCode":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // CountryCode is a separate string from the "country" key inside the
                            // nested CountryBounds object. The parser never compares the two.
                            obj.CountryCode = parser.ParsePrimitive<String>(reader);
                            break;
                        case "AcceptTermsAndCondsOfGdpr":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Written unconditionally by the serializer, so a round trip always
                            // carries this flag, even when it is false.
                            obj.AcceptTermsAndCondsOfGdpr = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "AcceptCountrySpecificTermsAndConds":
                            reader.Read(); tokenType = reader.TokenType;
                            // Same effect as the continue form used in the other cases. The last
                            // case of each switch is written as a guarded block instead.
                            if (tokenType != JsonToken.Null) {
                            // ParsePrimitive<Boolean> returns a plain bool, which converts
                            // implicitly into this property. A JSON null never gets here, so the
                            // property keeps its constructor value. That agrees with the
                            // serializer, which leaves the key out when the property is null.
                            obj.AcceptCountrySpecificTermsAndConds = parser.ParsePrimitive<Boolean>(reader);
                            }
                            break;
                        case "CountryBounds":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // The nested object is handed back to the registry, which dispatches
                            // to the GmapsCountryBounds parser. The reader must finish on that
                            // object's EndObject so this loop can go on with the next property.
                            obj.CountryBounds = parser.Parse<GmapsCountryBoundsDTO>(reader);
                            }
                            break;
                    }
                }
            }

            // The reader is left on this object's EndObject. That position is what lets an
            // enclosing parser that called this one carry on with its own next property.
            return obj;
        }
        /// <summary>
        /// A null object writes nothing at all, not even a JSON null. A caller that has already
        /// written a property name must check for null first.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_AccountDTO(AccountDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            // WriteStartObject here is paired with the WriteEndObject at the end of the method. If
            // a nested serializer throws in between, the writer is left inside an open object.
            writer.WriteStartObject();
            // Null strings are left out instead of being written as JSON null. The parser then
            // leaves them unset, which gives the same null result.
            if (obj.FirstName != null)
            {
                writer.WritePropertyName("FirstName");
                // WriteValue(string) escapes quotes and control characters. For example, a name
                // containing a"b is written as the valid JSON string "a\"b".
                writer.WriteValue(obj.FirstName);
            }
            if (obj.LastName != null)
            {
                writer.WritePropertyName("LastName");
                writer.WriteValue(obj.LastName);
            }
            if (obj.OldPassword != null)
            {
                writer.WritePropertyName("OldPassword");
                // Each of the three password strings is written whenever it is non-null. An
                // AccountDTO that holds password values carries them into every JSON produced from
                // it.
                writer.WriteValue(obj.OldPassword);
            }
            if (obj.NewPassword != null)
            {
                writer.WritePropertyName("NewPassword");
                writer.WriteValue(obj.NewPassword);
            }
            if (obj.ConfirmPassword != null)
            {
                writer.WritePropertyName("ConfirmPassword");
                writer.WriteValue(obj.ConfirmPassword);
            }
            if (obj.Email != null)
            {
                writer.WritePropertyName("Email");
                writer.WriteValue(obj.Email);
            }
            if (obj.SecondaryEmail != null)
            {
                writer.WritePropertyName("SecondaryEmail");
                writer.WriteValue(obj.SecondaryEmail);
            }
            if (obj.Role != null)
            {
                writer.WritePropertyName("Role");
                // Role is written as plain text, which matches the plain string read on the parse
                // side.
                writer.WriteValue(obj.Role);
            }
            if (obj.Phone != null)
            {
                writer.WritePropertyName("Phone");
                writer.WriteValue(obj.Phone);
            }
            if (obj.MobilePhone != null)
            {
                writer.WritePropertyName("MobilePhone");
                writer.WriteValue(obj.MobilePhone);
            }
            if (obj.CountryCode != null)
            {
                writer.WritePropertyName("CountryCode");
                writer.WriteValue(obj.CountryCode);
            }
            // Value-typed properties are always written. Reading them back therefore always
            // overwrites the constructor default.
            writer.WritePropertyName("AcceptTermsAndCondsOfGdpr");
            writer.WriteValue(obj.AcceptTermsAndCondsOfGdpr);
            // Only written when it has a value. WriteValue on a nullable writes the wrapped bool.
            if (obj.AcceptCountrySpecificTermsAndConds != null)
            {
                writer.WritePropertyName("AcceptCountrySpecificTermsAndConds");
                writer.WriteValue(obj.AcceptCountrySpecificTermsAndConds);
            }
            if (obj.CountryBounds != null)
            {
                writer.WritePropertyName("CountryBounds");
                // Calls the nested serializer directly instead of going through the registry. If
                // that type's writer changes, this call site has to agree with it.
                Serialize_BrineNex_Common_Communications_Models_GmapsCountryBoundsDTO(obj.CountryBounds, writer);
            }
            // Properties are not written in the order the parser's switch lists them. That is
            // harmless, because the parser matches by name.
            writer.WriteEndObject();
        }
        /// <summary>
        /// The wire names are short keys ("gw", "mult", "pri" and so on), not the C# property
        /// names. Both methods must keep them in step.
        /// </summary>
        public static BusErrorDTO Parse_BrineNex_Common_Communications_Models_BusErrorDTO(JsonTextReader reader, IJsonParser parser)
        {
            // The method matches nine short keys. The three Int32 fields (fault, mult, pri) cannot
            // hold a number outside -2147483648 to 2147483647. A property whose key is missing
            // keeps its constructor value.
            BusErrorDTO obj = new BusErrorDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "gw":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // This type uses the key "gw" for GatewayId, while RemoteLitePlantDTO
                            // uses "gwId". A payload of one type cannot be fed to the other's
                            // parser without losing that field.
                            obj.GatewayId = parser.ParsePrimitive<String>(reader);
                            break;
                        case "timestamp":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Parsed as a DateTime through the shared primitive parser. The
                            // property name suggests UTC, but no Kind conversion is applied here.
                            obj.UtcTimestamp = parser.ParsePrimitive<DateTime>(reader);
                            break;
                        case "fault":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // FaultIndex is a number taken from "fault". The text code comes
                            // separately from "code", and neither is derived from the other here.
                            obj.FaultIndex = parser.ParsePrimitive<Int32>(reader);
                            break;
                        case "mult":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Multiplicity is stored as read. For example 3 stays 3, and because
                            // no bound is checked, 0 or a negative number is kept as well.
                            obj.Multiplicity = parser.ParsePrimitive<Int32>(reader);
                            break;
                        case "code":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.FaultCode = parser.ParsePrimitive<String>(reader);
                            break;
                        case "pri":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Priority is kept as a raw Int32. The parser attaches no ordering or
                            // range to it.
                            obj.Priority = parser.ParsePrimitive<Int32>(reader);
                            break;
                        case "errDex":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The description text is keyed "errDex" on the wire. Both methods
                            // must keep that exact spelling.
                            obj.ErrorDescription = parser.ParsePrimitive<String>(reader);
                            break;
                        case "res":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // IsResettable and IsBlocking are two independent flags. Both may be
                            // true, and the parser does not relate one to the other.
                            obj.IsResettable = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "blk":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            obj.IsBlocking = parser.ParsePrimitive<Boolean>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Null strings (gw, code, errDex) are left out. The timestamp, the three ints and both
        /// flags are always written, so reading this output back always restores those six fields.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_BusErrorDTO(BusErrorDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.GatewayId != null)
            {
                writer.WritePropertyName("gw");
                writer.WriteValue(obj.GatewayId);
            }
            writer.WritePropertyName("timestamp");
            // Always written, so a default DateTime goes out as its minimum value rather than
            // being left out.
            writer.WriteValue(obj.UtcTimestamp);
            writer.WritePropertyName("fault");
            // FaultIndex, Multiplicity and Priority go out as plain JSON integers. For example, a
            // FaultIndex of 12 is written as "fault": 12.
            writer.WriteValue(obj.FaultIndex);
            writer.WritePropertyName("mult");
            writer.WriteValue(obj.Multiplicity);
            if (obj.FaultCode != null)
            {
                writer.WritePropertyName("code");
                writer.WriteValue(obj.FaultCode);
            }
            writer.WritePropertyName("pri");
            writer.WriteValue(obj.Priority);
            if (obj.ErrorDescription != null)
            {
                writer.WritePropertyName("errDex");
                writer.WriteValue(obj.ErrorDescription);
            }
            writer.WritePropertyName("res");
            writer.WriteValue(obj.IsResettable);
            writer.WritePropertyName("blk");
            // IsBlocking is the last key. The WriteEndObject below closes the object opened at the
            // top of the method.
            writer.WriteValue(obj.IsBlocking);
            writer.WriteEndObject();
        }
        /// <summary>
        /// The wire keys differ from the property names: "name" fills DisplayName, "cityEnabled"
        /// fills EnteringCityEnabled and "addressEnabled" fills EnteringAddressEnabled.
        /// </summary>
        public static CountryDTO Parse_BrineNex_Common_Communications_Models_CountryDTO(JsonTextReader reader, IJsonParser parser)
        {
            CountryDTO obj = new CountryDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "code":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The key "code" is also used by BusErrorDTO for its fault code. Its
                            // meaning comes only from which parse method the reader was handed to.
                            obj.Code = parser.ParsePrimitive<String>(reader);
                            break;
                        case "name":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.DisplayName = parser.ParsePrimitive<String>(reader);
                            break;
                        case "cityEnabled":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The city and address flags are read independently. Neither one is
                            // derived from the other.
                            obj.EnteringCityEnabled = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "addressEnabled":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            obj.EnteringAddressEnabled = parser.ParsePrimitive<Boolean>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Both flags are always written, so the output carries an explicit true or false for each,
        /// even when the country has only a code.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_CountryDTO(CountryDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.Code != null)
            {
                writer.WritePropertyName("code");
                writer.WriteValue(obj.Code);
            }
            if (obj.DisplayName != null)
            {
                writer.WritePropertyName("name");
                writer.WriteValue(obj.DisplayName);
            }
            writer.WritePropertyName("cityEnabled");
            writer.WriteValue(obj.EnteringCityEnabled);
            writer.WritePropertyName("addressEnabled");
            writer.WriteValue(obj.EnteringAddressEnabled);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Numeric range fields use the reader's own decimal reads, which keep decimal precision.
        /// For example, a step of 0.1 stays exact, where a double could not hold it exactly.
        /// </summary>
        public static DataItemDTO Parse_BrineNex_Common_Communications_Models_DataItemDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Three read styles are mixed here: ParsePrimitive after an explicit Read for scalars,
            // ParseArray for the two lists, and the reader's own ReadAsDecimal for the four
            // decimal fields, which does its own advance.
            DataItemDTO obj = new DataItemDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "id":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Id is a string, so identifiers are compared as text wherever they
                            // are used. For example, "01" and "1" stay different ids.
                            obj.Id = parser.ParsePrimitive<String>(reader);
                            break;
                        case "zone":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Zone is an Int32 under the key "zone". DataItemIdentifierDTO carries
                            // the same kind of value under "zn".
                            obj.Zone = parser.ParsePrimitive<Int32>(reader);
                            break;
                        case "kind":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The enum is parsed from whatever token the sender wrote. It must be
                            // a form the shared parser accepts for eDataItemKindDTO, or the parse
                            // fails at this point.
                            obj.Kind = parser.ParsePrimitive<eDataItemKindDTO>(reader);
                            break;
                        case "options":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Builds the array from the current StartArray token, leaving the
                            // reader on the matching EndArray.
                            var valueOfOptions = parser.ParseArray<Int32>(reader);
                            // Options and OptionTexts are parsed independently. Nothing here
                            // checks that the two lists have the same length.
                            obj.Options =  valueOfOptions;
                            break;
                        case "optTexts":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            var valueOfOptionTexts = parser.ParseArray<String>(reader);
                            // The array is assigned as the parser returns it. A second "optTexts"
                            // key in the same object would replace this list, not extend it.
                            obj.OptionTexts =  valueOfOptionTexts;
                            }
                            break;
                        case "min":
                            // ReadAsDecimal advances the reader itself, so no separate Read is
                            // needed before it. It returns a nullable decimal, which is null for a
                            // JSON null.
                            var valueOfMin = reader.ReadAsDecimal();
                            tokenType = reader.TokenType;
                            // For a JSON null, ReadAsDecimal returns null and sets the token to
                            // Null, so this check skips the assignment before .Value is touched
                            // and Min keeps its constructor value.
                            if (tokenType == JsonToken.Null) continue;
                            // .Value on a nullable with no value throws InvalidOperationException.
                            // A JSON null for min therefore ends the whole parse with an
                            // exception.
                            obj.Min = valueOfMin.Value;
                            break;
                        case "max":
                            var valueOfMax = reader.ReadAsDecimal();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Min and Max are stored as read. Nothing here checks that Min is not
                            // above Max.
                            obj.Max = valueOfMax.Value;
                            break;
                        case "step":
                            var valueOfStep = reader.ReadAsDecimal();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Step is stored as read. Zero or a negative step is kept without
                            // complaint.
                            obj.Step = valueOfStep.Value;
                            break;
                        case "value":
                            var valueOfValue = reader.ReadAsDecimal();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // For example, "value": 21.5 gives 21.5m here, and the serializer
                            // writes it back as 21.5. Decimal keeps the exact digits, with no
                            // binary rounding.
                            obj.Value = valueOfValue.Value;
                            break;
                        case "decimals":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Decimals is a separate count. The decimal Value read above is not
                            // rounded to it by this method.
                            obj.Decimals = parser.ParsePrimitive<Int32>(reader);
                            break;
                        case "readOnly":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.IsReadOnly = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "error":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // IsReadOnly, IsError and IsInvalid are three separate flags. Each is
                            // set only from its own key, and none implies another here.
                            obj.IsError = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "invalid":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.IsInvalid = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "expiresOn":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Parsed as a nullable DateTime, so a JSON null can leave ExpiresOn
                            // null, unlike the non-nullable date fields.
                            obj.ExpiresOn = parser.ParseNullablePrimitive<DateTime>(reader);
                            break;
                        case "unit":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // UnitLabel is plain text shown with the value. It is not used to
                            // convert Min, Max or Value.
                            obj.UnitLabel = parser.ParsePrimitive<String>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// A data item with no Id, no lists, no expiry and no unit still produces ten keys: zone,
        /// kind, min, max, step, value, decimals and the three flags.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_DataItemDTO(DataItemDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.Id != null)
            {
                writer.WritePropertyName("id");
                writer.WriteValue(obj.Id);
            }
            // Zone, kind and the four decimals are always written. This serializer writes zero
            // bounds and zero step when they were never set.
            writer.WritePropertyName("zone");
            writer.WriteValue(obj.Zone);
            writer.WritePropertyName("kind");
            // The enum goes to WriteValue(object), so its representation is whatever the writer
            // produces for an enum value. The parser must accept that same form.
            writer.WriteValue(obj.Kind);
            writer.WritePropertyName("min");
            // WriteValue(decimal) writes a JSON number. For example, 0.5m goes out as 0.5, and
            // ReadAsDecimal reads it back as 0.5m.
            writer.WriteValue(obj.Min);
            writer.WritePropertyName("max");
            writer.WriteValue(obj.Max);
            writer.WritePropertyName("step");
            writer.WriteValue(obj.Step);
            writer.WritePropertyName("value");
            writer.WriteValue(obj.Value);
            writer.WritePropertyName("decimals");
            // Decimals is written as a plain integer, next to the decimal fields it refers to.
            writer.WriteValue(obj.Decimals);
            // A null Options list is left out entirely. An empty list is written as an empty
            // array, so the reader can tell the two apart.
            if (obj.Options != null)
            {
                writer.WritePropertyName("options");
                writer.WriteStartArray();
                foreach (var item in obj.Options)
                {
                    // Each element is written as a plain value. The option texts are positional,
                    // and index i of optTexts goes with index i of options only by convention of
                    // the sender.
                    writer.WriteValue(item);
                }
                // The array is closed only after all elements. An empty list therefore yields
                // "options": [], and a list of 1, 2, 3 yields "options": [1,2,3].
                writer.WriteEndArray();
            }
            if (obj.OptionTexts != null)
            {
                writer.WritePropertyName("optTexts");
                writer.WriteStartArray();
                foreach (var item in obj.OptionTexts)
                {
                    // WriteValue(string) writes JSON null for a null element, so a list of "a",
                    // null becomes ["a",null] and keeps its length.
                    writer.WriteValue(item);
                }
                writer.WriteEndArray();
            }
            writer.WritePropertyName("readOnly");
            // The three flags are always written, so the receiver sees an explicit false for each
            // one that is not set.
            writer.WriteValue(obj.IsReadOnly);
            writer.WritePropertyName("error");
            writer.WriteValue(obj.IsError);
            writer.WritePropertyName("invalid");
            writer.WriteValue(obj.IsInvalid);
            // Written only when set. The DateTime goes through the writer's date formatting
            // settings.
            if (obj.ExpiresOn != null)
            {
                writer.WritePropertyName("expiresOn");
                // Only reached with a value. The nullable DateTime is then written as a date
                // string in the writer's configured format.
                writer.WriteValue(obj.ExpiresOn);
            }
            if (obj.UnitLabel != null)
            {
                writer.WritePropertyName("unit");
                // unit is the last key written. It is left out entirely when UnitLabel is null.
                writer.WriteValue(obj.UnitLabel);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// The zone key is "zn" here, while DataItemDTO uses "zone" for the same concept. The two
        /// types are not interchangeable on the wire.
        /// </summary>
        public static DataItemIdentifierDTO Parse_BrineNex_Common_Communications_Models_DataItemIdentifierDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Only "id" and "zn" are recognized. Any other key is passed over, together with its
            // value, when that value is a single token.
            DataItemIdentifierDTO obj = new DataItemIdentifierDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "id":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Id is read as text, the same as DataItemDTO.Id, so the two can be
                            // compared without conversion.
                            obj.Id = parser.ParsePrimitive<String>(reader);
                            break;
                        case "zn":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            obj.Zone = parser.ParsePrimitive<Int32>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Without an Id, the output holds only the "zn" key, because Zone is a value type and is
        /// always written.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_DataItemIdentifierDTO(DataItemIdentifierDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.Id != null)
            {
                writer.WritePropertyName("id");
                writer.WriteValue(obj.Id);
            }
            writer.WritePropertyName("zn");
            // Zone goes out as a JSON integer under "zn", the key this type's parser expects.
            writer.WriteValue(obj.Zone);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Two flags whose keys are the camelCase forms of the property names.
        /// </summary>
        public static GatewayInfoDTO Parse_BrineNex_Common_Communications_Models_GatewayInfoDTO(JsonTextReader reader, IJsonParser parser)
        {
            GatewayInfoDTO obj = new GatewayInfoDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "isOnline":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.IsOnline = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "isOffline48H":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // The two flags are read independently. A payload may set IsOnline and
                            // IsOffline48H to true together, and both values are stored.
                            obj.IsOffline48H = parser.ParsePrimitive<Boolean>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Both flags are always written, so the output is never an empty object.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_GatewayInfoDTO(GatewayInfoDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            writer.WritePropertyName("isOnline");
            // IsOnline is written even when false, so the receiver always gets an explicit value.
            writer.WriteValue(obj.IsOnline);
            writer.WritePropertyName("isOffline48H");
            writer.WriteValue(obj.IsOffline48H);
            writer.WriteEndObject();
        }
        /// <summary>
        /// The four corner coordinates and the marker are doubles read with ReadAsDouble. A JSON
        /// null in any of them throws when .Value is read.
        /// </summary>
        public static GmapsCountryBoundsDTO Parse_BrineNex_Common_Communications_Models_GmapsCountryBoundsDTO(JsonTextReader reader, IJsonParser parser)
        {
            // "country" is the only string. Every other key is a double read with ReadAsDouble,
            // which advances the reader itself.
            GmapsCountryBoundsDTO obj = new GmapsCountryBoundsDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "country":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The code is stored as text under the same "country" key that
                            // LocationDTO uses for its own country code.
                            obj.CountryCode = parser.ParsePrimitive<String>(reader);
                            break;
                        case "neLat":
                            // ReadAsDouble already advances to the value, so TokenType here is the
                            // value's own token.
                            var valueOfNeLatitude = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The north-east and south-west values are stored as read. Nothing
                            // here compares them, so a swapped pair is kept as it is.
                            obj.NeLatitude = valueOfNeLatitude.Value;
                            break;
                        case "neLng":
                            var valueOfNeLongitude = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.NeLongitude = valueOfNeLongitude.Value;
                            break;
                        case "swLat":
                            var valueOfSwLatitude = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // ReadAsDouble also accepts a JSON integer. For example, 12 is stored
                            // as 12.0.
                            obj.SwLatitude = valueOfSwLatitude.Value;
                            break;
                        case "swLng":
                            var valueOfSwLongitude = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.SwLongitude = valueOfSwLongitude.Value;
                            break;
                        case "markerLat":
                            var valueOfMarkerLatitude = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The marker position is separate from the bounds. A marker outside
                            // the rectangle is stored without any check.
                            obj.MarkerLatitude = valueOfMarkerLatitude.Value;
                            break;
                        case "markerLng":
                            var valueOfMarkerLongitude = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            obj.MarkerLongitude = valueOfMarkerLongitude.Value;
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Only the country code is optional. The six coordinates are value types and go out on
        /// every call.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_GmapsCountryBoundsDTO(GmapsCountryBoundsDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.CountryCode != null)
            {
                writer.WritePropertyName("country");
                writer.WriteValue(obj.CountryCode);
            }
            // All six coordinates are always written. A missing bound therefore round-trips as
            // 0.0, which is a valid point on the map, not an absent value.
            writer.WritePropertyName("neLat");
            // WriteValue(double) writes a JSON number, and a whole value such as 45 comes out with
            // a decimal point, as 45.0. ReadAsDouble reads it back as 45.
            writer.WriteValue(obj.NeLatitude);
            writer.WritePropertyName("neLng");
            writer.WriteValue(obj.NeLongitude);
            writer.WritePropertyName("swLat");
            writer.WriteValue(obj.SwLatitude);
            writer.WritePropertyName("swLng");
            writer.WriteValue(obj.SwLongitude);
            writer.WritePropertyName("markerLat");
            writer.WriteValue(obj.MarkerLatitude);
            writer.WritePropertyName("markerLng");
            // markerLng is the last coordinate. The object is closed right after it.
            writer.WriteValue(obj.MarkerLongitude);
            writer.WriteEndObject();
        }
        /// <summary>
        /// CityId, Admin1Id and Admin2Id are 64-bit, so ids above Int32.MaxValue (2147483647) are
        /// kept whole.
        /// </summary>
        public static LocationDTO Parse_BrineNex_Common_Communications_Models_LocationDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Three read styles are used here: strings, 64-bit ids through ParsePrimitive<Int64>,
            // and doubles through ReadAsDouble.
            LocationDTO obj = new LocationDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "country":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The country code is text under "country", the same key that
                            // GmapsCountryBoundsDTO uses.
                            obj.CountryCode = parser.ParsePrimitive<String>(reader);
                            break;
                        case "addr":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The address is one free-text string. It is not split into parts
                            // here.
                            obj.Address = parser.ParsePrimitive<String>(reader);
                            break;
                        case "cityName":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.CityName = parser.ParsePrimitive<String>(reader);
                            break;
                        case "city":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // CityName and CityId come from separate keys, "cityName" and "city".
                            // The parser does not check that the name belongs to the id.
                            obj.CityId = parser.ParsePrimitive<Int64>(reader);
                            break;
                        case "adm1Name":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.Admin1Name = parser.ParsePrimitive<String>(reader);
                            break;
                        case "adm1":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Admin1Id and Admin1Name follow the same pattern as the city: an
                            // Int64 id and an optional name from separate keys.
                            obj.Admin1Id = parser.ParsePrimitive<Int64>(reader);
                            break;
                        case "adm2Name":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.Admin2Name = parser.ParsePrimitive<String>(reader);
                            break;
                        case "adm2":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Admin2Id is read the same way as Admin1Id, from its own "adm2" key.
                            obj.Admin2Id = parser.ParsePrimitive<Int64>(reader);
                            break;
                        case "postalCode":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // PostalCode is text, so a code such as 00100 keeps its leading zeros,
                            // which a numeric type would lose.
                            obj.PostalCode = parser.ParsePrimitive<String>(reader);
                            break;
                        case "lat":
                            var valueOfLatitude = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Latitude and Longitude are stored as read. This parser checks no
                            // range, for example -90 to 90.
                            obj.Latitude = valueOfLatitude.Value;
                            break;
                        case "lng":
                            var valueOfLongitude = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.Longitude = valueOfLongitude.Value;
                            break;
                        case "radius":
                            var valueOfRadius = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // Radius is the last recognized key. A JSON null skips it through the
                            // guarded block.
                            obj.Radius = valueOfRadius.Value;
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// The four strings (country, address, city name and postal code) and the two admin names
        /// are optional. The three ids and three doubles are always written.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_LocationDTO(LocationDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.CountryCode != null)
            {
                writer.WritePropertyName("country");
                writer.WriteValue(obj.CountryCode);
            }
            if (obj.Address != null)
            {
                writer.WritePropertyName("addr");
                writer.WriteValue(obj.Address);
            }
            if (obj.CityName != null)
            {
                writer.WritePropertyName("cityName");
                writer.WriteValue(obj.CityName);
            }
            // Always written. A location without a city sends 0 as its id rather than leaving the
            // key out.
            writer.WritePropertyName("city");
            writer.WriteValue(obj.CityId);
            if (obj.Admin1Name != null)
            {
                writer.WritePropertyName("adm1Name");
                writer.WriteValue(obj.Admin1Name);
            }
            writer.WritePropertyName("adm1");
            // adm1 and adm2 follow the pattern used for the city: the name is optional, while the
            // id is always written. A region without a name therefore still sends its id.
            writer.WriteValue(obj.Admin1Id);
            if (obj.Admin2Name != null)
            {
                writer.WritePropertyName("adm2Name");
                writer.WriteValue(obj.Admin2Name);
            }
            writer.WritePropertyName("adm2");
            writer.WriteValue(obj.Admin2Id);
            if (obj.PostalCode != null)
            {
                writer.WritePropertyName("postalCode");
                writer.WriteValue(obj.PostalCode);
            }
            writer.WritePropertyName("lat");
            // Latitude and Longitude are always written. An object whose coordinates were never
            // set sends 0 and 0, which read back as an actual position.
            writer.WriteValue(obj.Latitude);
            writer.WritePropertyName("lng");
            writer.WriteValue(obj.Longitude);
            writer.WritePropertyName("radius");
            // radius is written as a double, like the coordinates, even when it is zero.
            writer.WriteValue(obj.Radius);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Login payload. The password is carried in plain text in the object and in the JSON this
        /// produces.
        /// </summary>
        public static LoginRequestDTO Parse_BrineNex_Common_Communications_Models_LoginRequestDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Five keys are recognized: usr, pwd, imp, appInfo and notTrack. appInfo is the only
            // nested object.
            LoginRequestDTO obj = new LoginRequestDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "usr":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // UserName is taken from "usr" as text. No trimming or case folding is
                            // applied here.
                            obj.UserName = parser.ParsePrimitive<String>(reader);
                            break;
                        case "pwd":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // An empty password "" is not a Null token, so it is stored as empty
                            // instead of being skipped.
                            obj.Password = parser.ParsePrimitive<String>(reader);
                            break;
                        case "imp":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Impersonate is a plain flag. A missing "imp" key leaves it at its
                            // constructor value.
                            obj.Impersonate = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "appInfo":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // Nested app info is parsed through the registry. If the value is an
                            // object, the reader ends on its EndObject.
                            obj.AppInfo = parser.Parse<MobileAppInfoDTO>(reader);
                            }
                            break;
                        case "notTrack":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // NotTrack is read last in the switch. The serializer, however, writes
                            // it before appInfo.
                            obj.NotTrack = parser.ParsePrimitive<Boolean>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// The keys are written in the order usr, pwd, imp, notTrack, appInfo. The parser lists
        /// appInfo before notTrack, which makes no difference to matching.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_LoginRequestDTO(LoginRequestDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.UserName != null)
            {
                writer.WritePropertyName("usr");
                writer.WriteValue(obj.UserName);
            }
            if (obj.Password != null)
            {
                writer.WritePropertyName("pwd");
                // Written only when non-null. An empty password string is still written.
                writer.WriteValue(obj.Password);
            }
            writer.WritePropertyName("imp");
            // Impersonate is always written, so the output carries an explicit false when it is
            // not set.
            writer.WriteValue(obj.Impersonate);
            // notTrack is always written, so the receiver cannot tell whether it was set to false
            // or never set.
            writer.WritePropertyName("notTrack");
            writer.WriteValue(obj.NotTrack);
            if (obj.AppInfo != null)
            {
                writer.WritePropertyName("appInfo");
                // The check above keeps the "appInfo" key from being written without a value,
                // because the nested serializer writes nothing for null.
                Serialize_BrineNex_Common_Communications_Models_MobileAppInfoDTO(obj.AppInfo, writer);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// IncompatibleAppVersion is a nullable bool, so three states survive a round trip: true,
        /// false and absent.
        /// </summary>
        public static LoginResultDTO_V2 Parse_BrineNex_Common_Communications_Models_LoginResultDTO_V2(JsonTextReader reader, IJsonParser parser)
        {
            // Three keys are recognized: "token", "act" and "incompatibleAppVersion". The account
            // is the only nested object.
            LoginResultDTO_V2 obj = new LoginResultDTO_V2();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "token":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // AuthToken is stored as the raw string under "token". No format check
                            // is made here.
                            obj.AuthToken = parser.ParsePrimitive<String>(reader);
                            break;
                        case "act":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // The account object is parsed with the AccountDTO parser registered
                            // above, including its password fields if the sender filled them in.
                            obj.Account = parser.Parse<AccountDTO>(reader);
                            }
                            break;
                        case "incompatibleAppVersion":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // A JSON null is skipped by the check above, so the property keeps its
                            // constructor value instead of being set through the nullable parse.
                            obj.IncompatibleAppVersion = parser.ParseNullablePrimitive<Boolean>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Every property is optional here. A result with no token, no account and no version flag
        /// is written as {}.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_LoginResultDTO_V2(LoginResultDTO_V2 obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.AuthToken != null)
            {
                writer.WritePropertyName("token");
                // The token is written as a plain string whenever it is non-null.
                writer.WriteValue(obj.AuthToken);
            }
            if (obj.Account != null)
            {
                writer.WritePropertyName("act");
                // The account is written with every non-null field the AccountDTO serializer
                // emits, nested under "act".
                Serialize_BrineNex_Common_Communications_Models_AccountDTO(obj.Account, writer);
            }
            // Left out when null. The parser then leaves it null, so absence is kept.
            if (obj.IncompatibleAppVersion != null)
            {
                writer.WritePropertyName("incompatibleAppVersion");
                // Reached only when a value is present, so the output holds true or false and
                // never null.
                writer.WriteValue(obj.IncompatibleAppVersion);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// The operating system is an enum and is always written. An unset value goes out as the
        /// enum's default member.
        /// </summary>
        public static MobileAppInfoDTO Parse_BrineNex_Common_Communications_Models_MobileAppInfoDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Three keys are recognized: "os", "appVer" and "appId". Only the enum is always
            // present in this type's own output.
            MobileAppInfoDTO obj = new MobileAppInfoDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "os":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The operating system is parsed as an eMobileOperatingSystemDTO from
                            // whatever token form the sender used.
                            obj.OperatingSystem = parser.ParsePrimitive<eMobileOperatingSystemDTO>(reader);
                            break;
                        case "appVer":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The key is "appVer" here, "ver" in MobileAppRegistrationDTO and
                            // "appVersion" in MobileDeviceEventDTO, and each fills a property
                            // named AppVersion. Each parser knows only its own spelling.
                            obj.AppVersion = parser.ParsePrimitive<String>(reader);
                            break;
                        case "appId":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // AppId is the last key matched. A JSON null leaves it at its
                            // constructor value.
                            obj.AppId = parser.ParsePrimitive<String>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// os is always written. The two strings are written only when non-null.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_MobileAppInfoDTO(MobileAppInfoDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            writer.WritePropertyName("os");
            // The enum goes through WriteValue(object), so the parse side must accept the form the
            // writer produces for it.
            writer.WriteValue(obj.OperatingSystem);
            if (obj.AppVersion != null)
            {
                writer.WritePropertyName("appVer");
                writer.WriteValue(obj.AppVersion);
            }
            if (obj.AppId != null)
            {
                writer.WritePropertyName("appId");
                writer.WriteValue(obj.AppId);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Device registration. UseDevelopmentApns is nullable and is only written when it has a
        /// value.
        /// </summary>
        public static MobileAppRegistrationDTO Parse_BrineNex_Common_Communications_Models_MobileAppRegistrationDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Seven keys are recognized: appId, ver, udid, os, regId, lang and devApns. Only
            // devApns is nullable.
            MobileAppRegistrationDTO obj = new MobileAppRegistrationDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "appId":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // appId uses the same key as in MobileAppInfoDTO and
                            // MobileDeviceEventDTO.
                            obj.AppId = parser.ParsePrimitive<String>(reader);
                            break;
                        case "ver":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The version key here is "ver", not "appVer" or "appVersion".
                            obj.AppVersion = parser.ParsePrimitive<String>(reader);
                            break;
                        case "udid":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // DeviceUniqueId is taken from "udid" as text, with no format check.
                            obj.DeviceUniqueId = parser.ParsePrimitive<String>(reader);
                            break;
                        case "os":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Same enum and key as in MobileAppInfoDTO, parsed the same way.
                            obj.OperatingSystem = parser.ParsePrimitive<eMobileOperatingSystemDTO>(reader);
                            break;
                        case "regId":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // CloudRegistrationId is stored as the raw string from "regId".
                            obj.CloudRegistrationId = parser.ParsePrimitive<String>(reader);
                            break;
                        case "lang":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // SystemLanguage is free text. No culture or language-tag check is
                            // made here.
                            obj.SystemLanguage = parser.ParsePrimitive<String>(reader);
                            break;
                        case "devApns":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // Nullable parse, so a JSON null is kept as null instead of becoming
                            // false.
                            obj.UseDevelopmentApns = parser.ParseNullablePrimitive<Boolean>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Six of the seven fields are optional here. Only the os enum is always written.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_MobileAppRegistrationDTO(MobileAppRegistrationDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.AppId != null)
            {
                writer.WritePropertyName("appId");
                writer.WriteValue(obj.AppId);
            }
            if (obj.AppVersion != null)
            {
                writer.WritePropertyName("ver");
                writer.WriteValue(obj.AppVersion);
            }
            if (obj.DeviceUniqueId != null)
            {
                writer.WritePropertyName("udid");
                writer.WriteValue(obj.DeviceUniqueId);
            }
            writer.WritePropertyName("os");
            // os goes out even when unset, as the enum's default member.
            writer.WriteValue(obj.OperatingSystem);
            if (obj.CloudRegistrationId != null)
            {
                writer.WritePropertyName("regId");
                writer.WriteValue(obj.CloudRegistrationId);
            }
            if (obj.SystemLanguage != null)
            {
                writer.WritePropertyName("lang");
                writer.WriteValue(obj.SystemLanguage);
            }
            if (obj.UseDevelopmentApns != null)
            {
                writer.WritePropertyName("devApns");
                // Reached only with a value, so "devApns" carries true or false and never null.
                writer.WriteValue(obj.UseDevelopmentApns);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Device event with nested device info. The event enum and the OS enum are always written.
        /// The strings and the nested object are left out when null.
        /// </summary>
        public static MobileDeviceEventDTO Parse_BrineNex_Common_Communications_Models_MobileDeviceEventDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Eight keys are recognized. "deviceInfo" is the only nested object, and "event" and
            // "os" are enums.
            MobileDeviceEventDTO obj = new MobileDeviceEventDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "uniqueId":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The device id is keyed "uniqueId" here, while the registration
                            // payload uses "udid" for its own device id.
                            obj.MobileDeviceId = parser.ParsePrimitive<String>(reader);
                            break;
                        case "event":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The event kind is parsed as an eMobileDeviceEventDTO from whatever
                            // token form the sender used.
                            obj.Event = parser.ParsePrimitive<eMobileDeviceEventDTO>(reader);
                            break;
                        case "args":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // EventArgs is one string, not an object. Any structure inside it is
                            // left to whoever reads the property.
                            obj.EventArgs = parser.ParsePrimitive<String>(reader);
                            break;
                        case "appId":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.AppId = parser.ParsePrimitive<String>(reader);
                            break;
                        case "appVersion":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Keyed "appVersion" here, unlike "appVer" in MobileAppInfoDTO.
                            obj.AppVersion = parser.ParsePrimitive<String>(reader);
                            break;
                        case "os":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The key "os" fills MobileOperatingSystem here, not OperatingSystem
                            // as in the two app DTOs.
                            obj.MobileOperatingSystem = parser.ParsePrimitive<eMobileOperatingSystemDTO>(reader);
                            break;
                        case "deviceInfo":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // The nested device info is parsed through the registry. It must end
                            // on its EndObject so the loop resumes with the sibling properties.
                            obj.MobileDeviceInfo = parser.Parse<MobileDeviceInfoDTO>(reader);
                            }
                            break;
                        case "userName":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // UserName is the last key matched. A JSON null skips it through the
                            // guarded block.
                            obj.UserName = parser.ParsePrimitive<String>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// The two enums are always written. The five strings and the nested device info are
        /// written only when non-null.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_MobileDeviceEventDTO(MobileDeviceEventDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.MobileDeviceId != null)
            {
                writer.WritePropertyName("uniqueId");
                writer.WriteValue(obj.MobileDeviceId);
            }
            writer.WritePropertyName("event");
            // event goes out through WriteValue(object), the same way as os below.
            writer.WriteValue(obj.Event);
            if (obj.EventArgs != null)
            {
                writer.WritePropertyName("args");
                writer.WriteValue(obj.EventArgs);
            }
            if (obj.AppId != null)
            {
                writer.WritePropertyName("appId");
                writer.WriteValue(obj.AppId);
            }
            if (obj.AppVersion != null)
            {
                writer.WritePropertyName("appVersion");
                writer.WriteValue(obj.AppVersion);
            }
            writer.WritePropertyName("os");
            writer.WriteValue(obj.MobileOperatingSystem);
            if (obj.MobileDeviceInfo != null)
            {
                writer.WritePropertyName("deviceInfo");
                // The nested device info is written with its own serializer directly, as an object
                // under "deviceInfo".
                Serialize_BrineNex_Common_Communications_Models_MobileDeviceInfoDTO(obj.MobileDeviceInfo, writer);
            }
            if (obj.UserName != null)
            {
                writer.WritePropertyName("userName");
                writer.WriteValue(obj.UserName);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Three optional strings, keyed "man", "model" and "osVer".
        /// </summary>
        public static MobileDeviceInfoDTO Parse_BrineNex_Common_Communications_Models_MobileDeviceInfoDTO(JsonTextReader reader, IJsonParser parser)
        {
            MobileDeviceInfoDTO obj = new MobileDeviceInfoDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "man":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Manufacturer is taken from "man" as text.
                            obj.Manufacturer = parser.ParsePrimitive<String>(reader);
                            break;
                        case "model":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.Model = parser.ParsePrimitive<String>(reader);
                            break;
                        case "osVer":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // The OS version is keyed "osVer" here, while the session payload uses
                            // "MobileOperatingSystemVersion".
                            obj.OperatingSystemVersion = parser.ParsePrimitive<String>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// All three fields are optional, so a device info with nothing set is written as {}.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_MobileDeviceInfoDTO(MobileDeviceInfoDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.Manufacturer != null)
            {
                writer.WritePropertyName("man");
                writer.WriteValue(obj.Manufacturer);
            }
            if (obj.Model != null)
            {
                writer.WritePropertyName("model");
                writer.WriteValue(obj.Model);
            }
            if (obj.OperatingSystemVersion != null)
            {
                writer.WritePropertyName("osVer");
                writer.WriteValue(obj.OperatingSystemVersion);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Unlike most DTOs here, the wire names equal the C# property names, PascalCase included.
        /// </summary>
        public static NewMobileAppUserSessionDTO Parse_BrineNex_Common_Communications_Models_NewMobileAppUserSessionDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Eight keys are recognized. The time-zone offset is the only Int32, and
            // MobileOperatingSystem is the only enum.
            NewMobileAppUserSessionDTO obj = new NewMobileAppUserSessionDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "TimeZoneOffsetAsSeconds":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The offset is in seconds. For example, UTC+1 is 3600 and UTC-5 is
                            // -18000.
                            obj.TimeZoneOffsetAsSeconds = parser.ParsePrimitive<Int32>(reader);
                            break;
                        case "UserId":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // UserId is text, so it is stored exactly as it arrives.
                            obj.UserId = parser.ParsePrimitive<String>(reader);
                            break;
                        case "UserCountry":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // UserCountry is a free string, with no check against a country list
                            // here.
                            obj.UserCountry = parser.ParsePrimitive<String>(reader);
                            break;
                        case "MobileOperatingSystem":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Same enum type as in the other app DTOs, but under the key
                            // "MobileOperatingSystem".
                            obj.MobileOperatingSystem = parser.ParsePrimitive<eMobileOperatingSystemDTO>(reader);
                            break;
                        case "AppId":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.AppId = parser.ParsePrimitive<String>(reader);
                            break;
                        case "AppVersion":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.AppVersion = parser.ParsePrimitive<String>(reader);
                            break;
                        case "MobileOperatingSystemVersion":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The OS version string is stored as it arrives, with no version
                            // parsing.
                            obj.MobileOperatingSystemVersion = parser.ParsePrimitive<String>(reader);
                            break;
                        case "DeviceUuid":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // DeviceUuid is the last key matched. SecureStoreAccount.Props uses
                            // the same key name in its own separate parser.
                            obj.DeviceUuid = parser.ParsePrimitive<String>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// The offset and the OS enum are always written. The six strings are written only when
        /// non-null.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_NewMobileAppUserSessionDTO(NewMobileAppUserSessionDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            writer.WritePropertyName("TimeZoneOffsetAsSeconds");
            // Always written, so an offset of 0 (UTC) and an offset that was never set produce the
            // same output.
            writer.WriteValue(obj.TimeZoneOffsetAsSeconds);
            if (obj.UserId != null)
            {
                writer.WritePropertyName("UserId");
                writer.WriteValue(obj.UserId);
            }
            if (obj.UserCountry != null)
            {
                writer.WritePropertyName("UserCountry");
                writer.WriteValue(obj.UserCountry);
            }
            writer.WritePropertyName("MobileOperatingSystem");
            // The enum is written through WriteValue(object) under its PascalCase key.
            writer.WriteValue(obj.MobileOperatingSystem);
            if (obj.AppId != null)
            {
                writer.WritePropertyName("AppId");
                writer.WriteValue(obj.AppId);
            }
            if (obj.AppVersion != null)
            {
                writer.WritePropertyName("AppVersion");
                writer.WriteValue(obj.AppVersion);
            }
            if (obj.MobileOperatingSystemVersion != null)
            {
                writer.WritePropertyName("MobileOperatingSystemVersion");
                writer.WriteValue(obj.MobileOperatingSystemVersion);
            }
            if (obj.DeviceUuid != null)
            {
                writer.WritePropertyName("DeviceUuid");
                writer.WriteValue(obj.DeviceUuid);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Reply with plant features and a list of data items. Both are parsed through the
        /// registry.
        /// </summary>
        public static GetDataItemsReply Parse_BrineNex_Common_Communications_Models_Remote_GetDataItemsReply(JsonTextReader reader, IJsonParser parser)
        {
            // Two keys are recognized: "features" (one object) and "items" (an array of data
            // items).
            GetDataItemsReply obj = new GetDataItemsReply();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "features":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Unlike the last case, this one uses continue on null. The effect is
                            // the same: Features keeps its constructor value.
                            obj.Features = parser.Parse<RemotePlantFeaturesDTO>(reader);
                            break;
                        case "items":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // Each element is parsed as a DataItemDTO object. A null element in
                            // the array is handed to the registry as it stands.
                            var valueOfItems = parser.ParseArray<DataItemDTO>(reader);
                            // Items is replaced, not appended to. A second "items" key in the same
                            // object overwrites the first list.
                            obj.Items =  valueOfItems;
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Both members are optional. A reply with neither set is written as {}.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_Remote_GetDataItemsReply(GetDataItemsReply obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.Features != null)
            {
                writer.WritePropertyName("features");
                // features is written first, through the plant-features serializer, which writes
                // its own nested zones array.
                Serialize_BrineNex_Common_Communications_Models_Remote_RemotePlantFeaturesDTO(obj.Features, writer);
            }
            if (obj.Items != null)
            {
                writer.WritePropertyName("items");
                writer.WriteStartArray();
                // Each element goes to the DataItemDTO serializer directly. A null element writes
                // nothing, so the array simply becomes shorter than the list.
                foreach (var item in obj.Items)
                {
                    Serialize_BrineNex_Common_Communications_Models_DataItemDTO(item, writer);
                }
                // The array is always closed, so an empty Items list is written as "items": [].
                writer.WriteEndArray();
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Request listing which items to fetch. The identifiers use the "id"/"zn" form of
        /// DataItemIdentifierDTO.
        /// </summary>
        public static GetDataItemsRequest_V2 Parse_BrineNex_Common_Communications_Models_Remote_GetDataItemsRequest_V2(JsonTextReader reader, IJsonParser parser)
        {
            // Four keys are recognized: useCache, items, features and culture. items holds
            // identifiers, not full data items.
            GetDataItemsRequest_V2 obj = new GetDataItemsRequest_V2();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "useCache":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // UseCache is a plain flag. A missing key leaves it at its constructor
                            // value.
                            obj.UseCache = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "items":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Each element must be an {"id", "zn"} object that the identifier
                            // parser can read.
                            var valueOfItems = parser.ParseArray<DataItemIdentifierDTO>(reader);
                            obj.Items =  valueOfItems;
                            break;
                        case "features":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // The same plant-features type as in the reply, read through the
                            // parser by its type.
                            obj.Features = parser.Parse<RemotePlantFeaturesDTO>(reader);
                            }
                            break;
                        case "culture":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // Culture is stored as the raw text from "culture". No culture lookup
                            // is made here.
                            obj.Culture = parser.ParsePrimitive<String>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// useCache is always written. The list, the features and the culture are written only when
        /// non-null.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_Remote_GetDataItemsRequest_V2(GetDataItemsRequest_V2 obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            // useCache is always written, so false is sent explicitly.
            writer.WritePropertyName("useCache");
            writer.WriteValue(obj.UseCache);
            if (obj.Items != null)
            {
                writer.WritePropertyName("items");
                writer.WriteStartArray();
                foreach (var item in obj.Items)
                {
                    // Each element goes through the identifier serializer, so it takes the
                    // {"id":…,"zn":…} form that the request parser reads back.
                    Serialize_BrineNex_Common_Communications_Models_DataItemIdentifierDTO(item, writer);
                }
                writer.WriteEndArray();
            }
            if (obj.Features != null)
            {
                writer.WritePropertyName("features");
                // features is written through the same serializer that GetDataItemsReply uses.
                Serialize_BrineNex_Common_Communications_Models_Remote_RemotePlantFeaturesDTO(obj.Features, writer);
            }
            if (obj.Culture != null)
            {
                writer.WritePropertyName("culture");
                // culture is the last optional key. It is left out when null.
                writer.WriteValue(obj.Culture);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// The lite plant view. Several enums (measurement system, system type, link type) are
        /// always written.
        /// </summary>
        public static RemoteLitePlantDTO Parse_BrineNex_Common_Communications_Models_Remote_RemoteLitePlantDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Twelve keys are recognized. Four of them are enums (umSys, gwSysType, gwLink and the
            // measurement system behind umSys is one of those four), location is nested, and
            // customLogExpiresOn is the one date.
            RemoteLitePlantDTO obj = new RemoteLitePlantDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "umSys":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The measurement system comes from "umSys" as an
                            // eMeasurementSystemDTO.
                            obj.MeasurementSystem = parser.ParsePrimitive<eMeasurementSystemDTO>(reader);
                            break;
                        case "customLogExpiresOn":
                            reader.Read(); tokenType = reader.TokenType;
                            // Checks reader.Value as well, so a JSON null leaves
                            // CustomLogExpiresOn at its default instead of reaching the DateTime
                            // parser.
                            if (tokenType != JsonToken.Null && reader.Value != null)
                            {
                            // This is the only case in the class that checks reader.Value as well
                            // as the token type before parsing a value.
                            obj.CustomLogExpiresOn = parser.ParsePrimitive<DateTime>(reader);
                            }
                            break;
                        case "gwId":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // GatewayId comes from "gwId". BusErrorDTO calls the same kind of id
                            // "gw".
                            obj.GatewayId = parser.ParsePrimitive<String>(reader);
                            break;
                        case "gwSerial":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // GatewaySerial is separate from GatewayId. Both are text, and they
                            // are not checked against each other.
                            obj.GatewaySerial = parser.ParsePrimitive<String>(reader);
                            break;
                        case "plantName":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The key "plantName" fills the property Name.
                            obj.Name = parser.ParsePrimitive<String>(reader);
                            break;
                        case "location":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // The nested location is read through parser.Parse<LocationDTO> and
                            // must end on its own EndObject.
                            obj.Location = parser.Parse<LocationDTO>(reader);
                            }
                            break;
                        case "gwSysType":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The system type comes from "gwSysType" as an eGwSystemTypeDTO.
                            obj.SystemType = parser.ParsePrimitive<eGwSystemTypeDTO>(reader);
                            break;
                        case "utcOffset":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // An Int32 offset. Its unit is not fixed by this code. It is always
                            // written, so 0 cannot be told apart from unset.
                            obj.UtcOffset = parser.ParsePrimitive<Int32>(reader);
                            break;
                        case "gwLink":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The link type comes from "gwLink" as an eGwLinkTypeDTO.
                            obj.LinkType = parser.ParsePrimitive<eGwLinkTypeDTO>(reader);
                            break;
                        case "gwFwVer":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The firmware version is kept as text, so "1.10" stays distinct from
                            // "1.1".
                            obj.GatewayFwVersion = parser.ParsePrimitive<String>(reader);
                            break;
                        case "controlledByGuest":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The key "controlledByGuest" fills TeleControlledByGuest.
                            obj.TeleControlledByGuest = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "mqttApiVersion":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // mqttApiVersion is read as an Int32 and is the last key matched.
                            obj.MqttApiVersion = parser.ParsePrimitive<Int32>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// The three enums, the date, the offset, the guest flag and the API version are always
        /// written. The strings and the location are written only when non-null.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_Remote_RemoteLitePlantDTO(RemoteLitePlantDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            writer.WritePropertyName("umSys");
            // The enum goes out through WriteValue(object), in whatever form the writer produces
            // for it.
            writer.WriteValue(obj.MeasurementSystem);
            // Always written, even when it was skipped as null on read, so a default value goes
            // out as a concrete date.
            writer.WritePropertyName("customLogExpiresOn");
            writer.WriteValue(obj.CustomLogExpiresOn);
            if (obj.GatewayId != null)
            {
                writer.WritePropertyName("gwId");
                writer.WriteValue(obj.GatewayId);
            }
            if (obj.GatewaySerial != null)
            {
                writer.WritePropertyName("gwSerial");
                writer.WriteValue(obj.GatewaySerial);
            }
            if (obj.Name != null)
            {
                writer.WritePropertyName("plantName");
                writer.WriteValue(obj.Name);
            }
            if (obj.Location != null)
            {
                writer.WritePropertyName("location");
                // The location is written through the LocationDTO serializer, which always
                // includes its ids and coordinates.
                Serialize_BrineNex_Common_Communications_Models_LocationDTO(obj.Location, writer);
            }
            writer.WritePropertyName("gwSysType");
            writer.WriteValue(obj.SystemType);
            writer.WritePropertyName("utcOffset");
            // utcOffset goes out as a JSON integer, even when it is zero.
            writer.WriteValue(obj.UtcOffset);
            writer.WritePropertyName("gwLink");
            writer.WriteValue(obj.LinkType);
            if (obj.GatewayFwVersion != null)
            {
                writer.WritePropertyName("gwFwVer");
                writer.WriteValue(obj.GatewayFwVersion);
            }
            writer.WritePropertyName("controlledByGuest");
            writer.WriteValue(obj.TeleControlledByGuest);
            writer.WritePropertyName("mqttApiVersion");
            // Always written, so a plant without an API version still sends a number under this
            // key.
            writer.WriteValue(obj.MqttApiVersion);
            writer.WriteEndObject();
        }
        /// <summary>
        /// A large set of feature flags. Plain bools are always written. Nullable bools and the
        /// nullable cascade config are written only when set, so their absence survives a round
        /// trip.
        /// </summary>
        public static RemotePlantFeaturesDTO Parse_BrineNex_Common_Communications_Models_Remote_RemotePlantFeaturesDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Most flags are plain bools read with ParsePrimitive. Seven nullable bools and the
            // nullable hpCascadeConfig use ParseNullablePrimitive. weatherProvider is the only
            // enum, and zones is the only array.
            RemotePlantFeaturesDTO obj = new RemotePlantFeaturesDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "zones":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // Zones are parsed through the registry as ZoneDTO objects, each with
                            // an optional nested virtual-zone info.
                            var valueOfZones = parser.ParseArray<ZoneDTO>(reader);
                            obj.Zones =  valueOfZones;
                            }
                            break;
                        case "solar":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // HasSolar comes from "solar". A missing key leaves it at its
                            // constructor value.
                            obj.HasSolar = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "convBoiler":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.HasConventionalBoiler = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "commBoiler":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The conventional and commercial boiler flags are separate keys. Both
                            // can be true together.
                            obj.HasCommercialBoiler = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "hpSys":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.IsHpSystem = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "hybridSys":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The heat-pump, hybrid and cascade system flags are read
                            // independently. This method does not enforce that at most one is set.
                            obj.IsHybridSystem = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "cascadeSys":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.IsCascadeSystem = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "dhwProgSupported":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Nullable parse, so for this flag "not reported" stays distinct from
                            // false.
                            obj.IsDhwProgSupported = parser.ParseNullablePrimitive<Boolean>(reader);
                            break;
                        case "virtualZones":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // HasVirtualZones is a plain flag from its own key. The parser does
                            // not derive it from whether any ZoneDTO carries virtInfo.
                            obj.HasVirtualZones = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "hasVmc":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.HasVmc = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "extendedTimeProg":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // HasExtendedTimeProg is stored as read. It is separate from the "ext"
                            // flag inside PackedWeeklyPlanDTO.
                            obj.HasExtendedTimeProg = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "hasBoiler":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.HasBoiler = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "pilotSupported":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // IsPilotSupported is a plain flag. Pilot details are carried
                            // separately in PilotExtrasDTO.
                            obj.IsPilotSupported = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "isVmcR2":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.IsVmcR2 = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "isEvo2":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.IsEvo2 = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "dhwHidden":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // One of the nullable flags. The serializer writes it only when it has
                            // a value, so its absence survives a round trip.
                            obj.IsDhwHidden = parser.ParseNullablePrimitive<Boolean>(reader);
                            break;
                        case "dhwBoilerPresent":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.IsDhwBoilerPresent = parser.ParseNullablePrimitive<Boolean>(reader);
                            break;
                        case "dhwModeChangeable":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // IsDhwModeChangeable is another nullable flag, read and written the
                            // same way as dhwHidden.
                            obj.IsDhwModeChangeable = parser.ParseNullablePrimitive<Boolean>(reader);
                            break;
                        case "hvInputOff":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // IsHvInputOff is nullable and follows the same read-and-write rule as
                            // the other nullable flags.
                            obj.IsHvInputOff = parser.ParseNullablePrimitive<Boolean>(reader);
                            break;
                        case "autoThermoReg":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.HasAutomaticThermoregulation = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "hasMetering":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.HasMetering = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "weatherProvider":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The weather provider is parsed as an eWeatherProviderDTO. The
                            // serializer always writes it.
                            obj.WeatherProvider = parser.ParsePrimitive<eWeatherProviderDTO>(reader);
                            break;
                        case "hasFireplace":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.HasFireplace = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "hasSlp":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // HasSlp is nullable, unlike the neighbouring plain flags hasFireplace
                            // and hasEm20.
                            obj.HasSlp = parser.ParseNullablePrimitive<Boolean>(reader);
                            break;
                        case "hasEm20":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.HasEm20 = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "hasTwoCoolingTemp":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.HasTwoCoolingTemp = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "bmsActive":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // BmsActive is nullable, so "not reported" stays distinct from false.
                            obj.BmsActive = parser.ParseNullablePrimitive<Boolean>(reader);
                            break;
                        case "hpCascadeSys":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // IsHpCascadeSystem and HpCascadeConfig come from separate keys. The
                            // config is read even when the flag is false.
                            obj.IsHpCascadeSystem = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "hpCascadeConfig":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Nullable Int32. Absent and null both leave HpCascadeConfig null, and
                            // the serializer then leaves the key out.
                            obj.HpCascadeConfig = parser.ParseNullablePrimitive<Int32>(reader);
                            break;
                        // The key includes a trailing space. The serializer writes the same
                        // string, so the two ends match only as long as both keep it.
                        case "bufferTimeProgAvailable ":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.BufferTimeProgAvailable = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "distinctHeatCoolSetpoints":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // HasDistinctHeatCoolSetpoints comes from "distinctHeatCoolSetpoints".
                            // The key drops the leading "Has".
                            obj.HasDistinctHeatCoolSetpoints = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "hasZoneNames":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.HasZoneNames = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "preHeatingSupported":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // PreHeatingSupported is a plain flag whose key matches the camelCase
                            // property name.
                            obj.PreHeatingSupported = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "zigbeeActive":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // zigbeeActive is the last key matched, so a JSON null skips it
                            // through the guarded block.
                            obj.ZigbeeActive = parser.ParsePrimitive<Boolean>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Plain bools and the weather enum are always written. Nullable members and the zones list
        /// are written only when they hold a value.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_Remote_RemotePlantFeaturesDTO(RemotePlantFeaturesDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.Zones != null)
            {
                writer.WritePropertyName("zones");
                writer.WriteStartArray();
                foreach (var item in obj.Zones)
                {
                    // Each zone goes through the ZoneDTO serializer, which writes its virtual info
                    // last.
                    Serialize_BrineNex_Common_Communications_Models_Remote_ZoneDTO(item, writer);
                }
                writer.WriteEndArray();
            }
            writer.WritePropertyName("solar");
            // HasSolar is written as a JSON true or false, even when false.
            writer.WriteValue(obj.HasSolar);
            writer.WritePropertyName("convBoiler");
            writer.WriteValue(obj.HasConventionalBoiler);
            writer.WritePropertyName("commBoiler");
            writer.WriteValue(obj.HasCommercialBoiler);
            writer.WritePropertyName("hpSys");
            writer.WriteValue(obj.IsHpSystem);
            writer.WritePropertyName("hybridSys");
            writer.WriteValue(obj.IsHybridSystem);
            writer.WritePropertyName("cascadeSys");
            writer.WriteValue(obj.IsCascadeSystem);
            if (obj.IsDhwProgSupported != null)
            {
                writer.WritePropertyName("dhwProgSupported");
                // WriteValue on the nullable bool is reached only with a value here, so null is
                // never written.
                writer.WriteValue(obj.IsDhwProgSupported);
            }
            writer.WritePropertyName("virtualZones");
            writer.WriteValue(obj.HasVirtualZones);
            writer.WritePropertyName("hasVmc");
            writer.WriteValue(obj.HasVmc);
            writer.WritePropertyName("extendedTimeProg");
            writer.WriteValue(obj.HasExtendedTimeProg);
            writer.WritePropertyName("hasBoiler");
            writer.WriteValue(obj.HasBoiler);
            writer.WritePropertyName("pilotSupported");
            writer.WriteValue(obj.IsPilotSupported);
            writer.WritePropertyName("isVmcR2");
            writer.WriteValue(obj.IsVmcR2);
            writer.WritePropertyName("isEvo2");
            writer.WriteValue(obj.IsEvo2);
            if (obj.IsDhwHidden != null)
            {
                writer.WritePropertyName("dhwHidden");
                writer.WriteValue(obj.IsDhwHidden);
            }
            if (obj.IsDhwBoilerPresent != null)
            {
                writer.WritePropertyName("dhwBoilerPresent");
                writer.WriteValue(obj.IsDhwBoilerPresent);
            }
            if (obj.IsDhwModeChangeable != null)
            {
                writer.WritePropertyName("dhwModeChangeable");
                writer.WriteValue(obj.IsDhwModeChangeable);
            }
            if (obj.IsHvInputOff != null)
            {
                writer.WritePropertyName("hvInputOff");
                writer.WriteValue(obj.IsHvInputOff);
            }
            writer.WritePropertyName("autoThermoReg");
            writer.WriteValue(obj.HasAutomaticThermoregulation);
            writer.WritePropertyName("hasMetering");
            writer.WriteValue(obj.HasMetering);
            writer.WritePropertyName("weatherProvider");
            // The weather provider goes out through WriteValue(object) on every call.
            writer.WriteValue(obj.WeatherProvider);
            writer.WritePropertyName("hasFireplace");
            writer.WriteValue(obj.HasFireplace);
            if (obj.HasSlp != null)
            {
                writer.WritePropertyName("hasSlp");
                writer.WriteValue(obj.HasSlp);
            }
            writer.WritePropertyName("hasEm20");
            writer.WriteValue(obj.HasEm20);
            writer.WritePropertyName("hasTwoCoolingTemp");
            writer.WriteValue(obj.HasTwoCoolingTemp);
            if (obj.BmsActive != null)
            {
                writer.WritePropertyName("bmsActive");
                writer.WriteValue(obj.BmsActive);
            }
            writer.WritePropertyName("hpCascadeSys");
            writer.WriteValue(obj.IsHpCascadeSystem);
            if (obj.HpCascadeConfig != null)
            {
                writer.WritePropertyName("hpCascadeConfig");
                // Reached only with a value. For example, a config of 2 is written as
                // "hpCascadeConfig": 2.
                writer.WriteValue(obj.HpCascadeConfig);
            }
            // The name has to match the parse case above character for character, trailing space
            // included.
            writer.WritePropertyName("bufferTimeProgAvailable ");
            writer.WriteValue(obj.BufferTimeProgAvailable);
            writer.WritePropertyName("distinctHeatCoolSetpoints");
            writer.WriteValue(obj.HasDistinctHeatCoolSetpoints);
            writer.WritePropertyName("hasZoneNames");
            writer.WriteValue(obj.HasZoneNames);
            writer.WritePropertyName("preHeatingSupported");
            writer.WriteValue(obj.PreHeatingSupported);
            writer.WritePropertyName("zigbeeActive");
            // zigbeeActive is always written, as the last key before the object closes.
            writer.WriteValue(obj.ZigbeeActive);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Holds only the pilot zone numbers. A null list is left out, and an empty list is written
        /// as [].
        /// </summary>
        public static SystemStateDTO Parse_BrineNex_Common_Communications_Models_Remote_SystemStateDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Only "pilotZones" is recognized. Any other key is passed over.
            SystemStateDTO obj = new SystemStateDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "pilotZones":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // Each element is read as an Int32 zone number.
                            var valueOfPilotZones = parser.ParseArray<Int32>(reader);
                            obj.PilotZones =  valueOfPilotZones;
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// The list is the only member, so a null PilotZones produces {}.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_Remote_SystemStateDTO(SystemStateDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.PilotZones != null)
            {
                writer.WritePropertyName("pilotZones");
                writer.WriteStartArray();
                foreach (var item in obj.PilotZones)
                {
                    // For PilotZones holding 1 and 3, the output is {"pilotZones":[1,3]}.
                    writer.WriteValue(item);
                }
                writer.WriteEndArray();
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// One daily plan is a set of weekdays sharing one list of slices. The days are parsed as
        /// DayOfWeek values.
        /// </summary>
        public static PackedDailyPlanDTO Parse_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedDailyPlanDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Two keys are recognized: "days" (weekday values) and "slices" (slice objects).
            PackedDailyPlanDTO obj = new PackedDailyPlanDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "days":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // DayOfWeek runs from Sunday = 0 to Saturday = 6 in .NET. The form
                            // each element takes on the wire depends on how the writer renders an
                            // enum.
                            var valueOfDays = parser.ParseArray<DayOfWeek>(reader);
                            // The days are stored as parsed. Duplicates such as Monday twice are
                            // kept, and no check is made that plans do not share a day.
                            obj.Days =  valueOfDays;
                            break;
                        case "slices":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // Each slice is read as a PackedDaySliceDTO. The order in the JSON
                            // array is kept.
                            var valueOfSlices = parser.ParseArray<PackedDaySliceDTO>(reader);
                            obj.Slices =  valueOfSlices;
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Both lists are optional. A plan with neither set is written as {}.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedDailyPlanDTO(PackedDailyPlanDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.Days != null)
            {
                writer.WritePropertyName("days");
                writer.WriteStartArray();
                foreach (var item in obj.Days)
                {
                    // DayOfWeek is written through WriteValue(object). The parser must accept the
                    // same form for the days to round-trip.
                    writer.WriteValue(item);
                }
                writer.WriteEndArray();
            }
            if (obj.Slices != null)
            {
                writer.WritePropertyName("slices");
                writer.WriteStartArray();
                foreach (var item in obj.Slices)
                {
                    // Each slice is written through its own serializer, as a {"from","temp"}
                    // object.
                    Serialize_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedDaySliceDTO(item, writer);
                }
                writer.WriteEndArray();
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// A slice starts at FromMinute and carries a temperature id, not a temperature. For
        /// example, from 390 is 06:30, since 6 × 60 + 30 = 390.
        /// </summary>
        public static PackedDaySliceDTO Parse_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedDaySliceDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Two keys are recognized: "from" and "temp".
            PackedDaySliceDTO obj = new PackedDaySliceDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "from":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Minutes counted from the start of the day. With whole-day coverage
                            // the valid range would be 0 to 1439, but this code does not check the
                            // range.
                            obj.FromMinute = parser.ParsePrimitive<Int32>(reader);
                            break;
                        case "temp":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // TemperatureId is an index number, not a temperature. It is stored as
                            // read.
                            obj.TemperatureId = parser.ParsePrimitive<Int32>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// A slice always produces both keys, so a default slice is written with both of its
        /// values.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedDaySliceDTO(PackedDaySliceDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            writer.WritePropertyName("from");
            // For example, a slice starting at 06:30 is written as "from": 390.
            writer.WriteValue(obj.FromMinute);
            writer.WritePropertyName("temp");
            writer.WriteValue(obj.TemperatureId);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Weekly plan settings. BaseTemp and Tick are decimals read with ReadAsDecimal, which
        /// advances the reader itself.
        /// </summary>
        public static PackedWeeklyPlanDTO Parse_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedWeeklyPlanDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Seven keys are recognized. plans and allowedTemp are arrays, baseTemp and tick are
            // decimals, and pilot is a nested object.
            PackedWeeklyPlanDTO obj = new PackedWeeklyPlanDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "plans":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Each daily plan is read through the parser with
                            // ParseArray<PackedDailyPlanDTO>.
                            var valueOfDailyPlans = parser.ParseArray<PackedDailyPlanDTO>(reader);
                            obj.DailyPlans =  valueOfDailyPlans;
                            break;
                        case "allowedTemp":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            var valueOfAllowedTemperatureIds = parser.ParseArray<Int32>(reader);
                            // The allowed temperature ids are Int32 values, kept in the order they
                            // arrive.
                            obj.AllowedTemperatureIds =  valueOfAllowedTemperatureIds;
                            break;
                        case "defaultTemp":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // DefaultTemperatureId is not checked against AllowedTemperatureIds
                            // here.
                            obj.DefaultTemperatureId = parser.ParsePrimitive<Int32>(reader);
                            break;
                        case "baseTemp":
                            var valueOfBaseTemp = reader.ReadAsDecimal();
                            tokenType = reader.TokenType;
                            // For a JSON null, ReadAsDecimal sets the token to Null, so this check
                            // skips the assignment before .Value is read.
                            if (tokenType == JsonToken.Null) continue;
                            // A JSON null for baseTemp makes .Value throw and ends the whole
                            // parse.
                            obj.BaseTemp = valueOfBaseTemp.Value;
                            break;
                        case "tick":
                            var valueOfTick = reader.ReadAsDecimal();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Tick is stored as read. Zero or a negative tick is kept without
                            // complaint.
                            obj.Tick = valueOfTick.Value;
                            break;
                        case "maxSwitches":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The upper limit on switches per day is carried as a number only.
                            // This method does not enforce it against the slice count.
                            obj.MaxDailySwitches = parser.ParsePrimitive<Int32>(reader);
                            break;
                        case "ext":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // IsExtended is a plain flag from "ext". A missing key leaves it at
                            // its constructor value.
                            obj.IsExtended = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "pilot":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // Pilot extras are optional. The serializer leaves them out when null,
                            // and the parser leaves them null when absent.
                            obj.PilotExtras = parser.Parse<PilotExtrasDTO>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// The two lists and the pilot extras are optional. The rest is always written.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedWeeklyPlanDTO(PackedWeeklyPlanDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.DailyPlans != null)
            {
                writer.WritePropertyName("plans");
                writer.WriteStartArray();
                foreach (var item in obj.DailyPlans)
                {
                    // Each daily plan goes through its own serializer, which writes its days and
                    // slices.
                    Serialize_BrineNex_Common_Communications_Models_Remote_TimeProg_PackedDailyPlanDTO(item, writer);
                }
                writer.WriteEndArray();
            }
            if (obj.AllowedTemperatureIds != null)
            {
                writer.WritePropertyName("allowedTemp");
                writer.WriteStartArray();
                foreach (var item in obj.AllowedTemperatureIds)
                {
                    // Each allowed id is written as a JSON integer, in list order.
                    writer.WriteValue(item);
                }
                writer.WriteEndArray();
            }
            writer.WritePropertyName("defaultTemp");
            writer.WriteValue(obj.DefaultTemperatureId);
            writer.WritePropertyName("baseTemp");
            // BaseTemp is a decimal and goes out as a JSON number. For example, 18.5m is written
            // as 18.5.
            writer.WriteValue(obj.BaseTemp);
            writer.WritePropertyName("tick");
            writer.WriteValue(obj.Tick);
            writer.WritePropertyName("maxSwitches");
            writer.WriteValue(obj.MaxDailySwitches);
            writer.WritePropertyName("ext");
            // ext is always written, so an unextended plan sends an explicit false.
            writer.WriteValue(obj.IsExtended);
            if (obj.PilotExtras != null)
            {
                writer.WritePropertyName("pilot");
                // The pilot extras are written through their own serializer, directly.
                Serialize_BrineNex_Common_Communications_Models_Remote_TimeProg_PilotExtrasDTO(obj.PilotExtras, writer);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// ComfortTemp and ReducedTemp are nullable decimals. The reader's nullable result is
        /// assigned directly, so a JSON null is kept as null rather than throwing.
        /// </summary>
        public static PilotExtrasDTO Parse_BrineNex_Common_Communications_Models_Remote_TimeProg_PilotExtrasDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Six keys are recognized. The two temperatures are nullable decimals, progType is
            // text, and the rest are ints and a flag.
            PilotExtrasDTO obj = new PilotExtrasDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "comfT":
                            var valueOfComfortTemp = reader.ReadAsDecimal();
                            tokenType = reader.TokenType;
                            // Here too the Null check runs before the assignment, so a JSON null
                            // leaves ComfortTemp at its constructor value instead of assigning a
                            // null.
                            if (tokenType == JsonToken.Null) continue;
                            // No .Value here, unlike the non-nullable decimal fields elsewhere, so
                            // a null value is accepted.
                            obj.ComfortTemp = valueOfComfortTemp;
                            break;
                        case "reducT":
                            var valueOfReducedTemp = reader.ReadAsDecimal();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // ReducedTemp follows the same rule as ComfortTemp.
                            obj.ReducedTemp = valueOfReducedTemp;
                            break;
                        case "progType":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The program type is kept as raw text, not parsed into an enum here.
                            obj.ProgTypeAsText = parser.ParsePrimitive<String>(reader);
                            break;
                        case "quality":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // PilotQuality is a plain Int32. No range check is applied.
                            obj.PilotQuality = parser.ParsePrimitive<Int32>(reader);
                            break;
                        case "period":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // PilotPeriodicity is a plain Int32 from "period". No range check is
                            // applied.
                            obj.PilotPeriodicity = parser.ParsePrimitive<Int32>(reader);
                            break;
                        case "hidden":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            obj.Hidden = parser.ParsePrimitive<Boolean>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// The two temperatures and the type text are optional. Quality, period and hidden always
        /// appear.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_Remote_TimeProg_PilotExtrasDTO(PilotExtrasDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.ComfortTemp != null)
            {
                writer.WritePropertyName("comfT");
                // Reached only with a value. For example, 20.5m is written as "comfT": 20.5.
                writer.WriteValue(obj.ComfortTemp);
            }
            if (obj.ReducedTemp != null)
            {
                writer.WritePropertyName("reducT");
                writer.WriteValue(obj.ReducedTemp);
            }
            if (obj.ProgTypeAsText != null)
            {
                writer.WritePropertyName("progType");
                writer.WriteValue(obj.ProgTypeAsText);
            }
            // Quality, period and hidden are always written, while the two temperatures and the
            // type text are left out when null.
            writer.WritePropertyName("quality");
            // Quality is written as a JSON integer, even when zero.
            writer.WriteValue(obj.PilotQuality);
            writer.WritePropertyName("period");
            writer.WriteValue(obj.PilotPeriodicity);
            writer.WritePropertyName("hidden");
            writer.WriteValue(obj.Hidden);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Three enum modes and a flag, all always written.
        /// </summary>
        public static VirtualZoneInfoDTO Parse_BrineNex_Common_Communications_Models_Remote_VirtualZoneInfoDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Four keys are recognized: three enum modes and the "undef" flag.
            VirtualZoneInfoDTO obj = new VirtualZoneInfoDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "heatReqMode":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The heat request mode is parsed as an eVirtHeatRequestModeDTO from
                            // the sender's token form.
                            obj.HeatRequestMode = parser.ParsePrimitive<eVirtHeatRequestModeDTO>(reader);
                            break;
                        case "thermoregModeHeat":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The heat and cool modes use separate enum types and separate keys.
                            obj.ThermoregModeHeat = parser.ParsePrimitive<eVirtThermoregModeHeatDTO>(reader);
                            break;
                        case "thermoregModeCool":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            obj.ThermoregModeCool = parser.ParsePrimitive<eVirtThermoregModeCoolDTO>(reader);
                            break;
                        case "undef":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // IsUndefined comes from "undef" and is read last.
                            obj.IsUndefined = parser.ParsePrimitive<Boolean>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Every member is a value type, so the object is never written empty.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_Remote_VirtualZoneInfoDTO(VirtualZoneInfoDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            writer.WritePropertyName("heatReqMode");
            // All three enums go out through WriteValue(object), in whatever form the writer
            // produces.
            writer.WriteValue(obj.HeatRequestMode);
            writer.WritePropertyName("thermoregModeHeat");
            writer.WriteValue(obj.ThermoregModeHeat);
            writer.WritePropertyName("thermoregModeCool");
            writer.WriteValue(obj.ThermoregModeCool);
            writer.WritePropertyName("undef");
            // undef is written as an explicit true or false.
            writer.WriteValue(obj.IsUndefined);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Zone entry. Name and VirtualInfo are optional. Number, the sensor flag, the geofence
        /// flag and the hidden flag are always written.
        /// </summary>
        public static ZoneDTO Parse_BrineNex_Common_Communications_Models_Remote_ZoneDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Six keys are recognized. virtInfo is the only nested object.
            ZoneDTO obj = new ZoneDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "num":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Number is the zone number as an Int32. Duplicate numbers across
                            // zones are not checked here.
                            obj.Number = parser.ParsePrimitive<Int32>(reader);
                            break;
                        case "name":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // Name is optional text. A JSON null leaves it at its constructor
                            // value.
                            obj.Name = parser.ParsePrimitive<String>(reader);
                            break;
                        case "virtInfo":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // The nested info is read through parser.Parse<VirtualZoneInfoDTO> and
                            // must end on its own EndObject.
                            obj.VirtualInfo = parser.Parse<VirtualZoneInfoDTO>(reader);
                            }
                            break;
                        case "roomSens":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // HasRoomSensor comes from "roomSens" and is always written by the
                            // serializer.
                            obj.HasRoomSensor = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "geofenceDeroga":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The key "geofenceDeroga" fills GeofenceDerogaEnabled. The name is
                            // used as it stands.
                            obj.GeofenceDerogaEnabled = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "isHidden":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // IsHidden is the last key matched in the switch.
                            obj.IsHidden = parser.ParsePrimitive<Boolean>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Number and the three flags are always written. Name and VirtualInfo are written only
        /// when non-null.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_Remote_ZoneDTO(ZoneDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            writer.WritePropertyName("num");
            // The zone number goes out as a JSON integer under "num".
            writer.WriteValue(obj.Number);
            if (obj.Name != null)
            {
                writer.WritePropertyName("name");
                writer.WriteValue(obj.Name);
            }
            writer.WritePropertyName("roomSens");
            writer.WriteValue(obj.HasRoomSensor);
            writer.WritePropertyName("geofenceDeroga");
            writer.WriteValue(obj.GeofenceDerogaEnabled);
            writer.WritePropertyName("isHidden");
            // isHidden is always written, so a visible zone sends an explicit false.
            writer.WriteValue(obj.IsHidden);
            // The nested info is written last. Object order does not matter to the parser, because
            // it matches by name.
            if (obj.VirtualInfo != null)
            {
                writer.WritePropertyName("virtInfo");
                Serialize_BrineNex_Common_Communications_Models_Remote_VirtualZoneInfoDTO(obj.VirtualInfo, writer);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Both timestamps are nullable and are written only when set, so absence survives a round
        /// trip.
        /// </summary>
        public static RemoteControlDTO Parse_BrineNex_Common_Communications_Models_RemoteControlDTO(JsonTextReader reader, IJsonParser parser)
        {
            // Two keys are recognized, both dates read with ParseNullablePrimitive<DateTime>.
            RemoteControlDTO obj = new RemoteControlDTO();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "expiresOn":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // A JSON null is skipped by the check above, so ExpiresOn keeps its
                            // constructor value.
                            obj.ExpiresOn = parser.ParseNullablePrimitive<DateTime>(reader);
                            break;
                        case "requestedOn":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // RequestedOn follows the same rule, through the guarded block.
                            obj.RequestedOn = parser.ParseNullablePrimitive<DateTime>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Both members are optional, so an object with neither date set is written as {}.
        /// </summary>
        public static void Serialize_BrineNex_Common_Communications_Models_RemoteControlDTO(RemoteControlDTO obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.ExpiresOn != null)
            {
                writer.WritePropertyName("expiresOn");
                // Reached only with a value. The date is written in the writer's configured date
                // format.
                writer.WriteValue(obj.ExpiresOn);
            }
            if (obj.RequestedOn != null)
            {
                writer.WritePropertyName("requestedOn");
                writer.WriteValue(obj.RequestedOn);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Matched with two separate ifs instead of a switch. A name can equal at most one of them,
        /// so the effect is the same.
        /// </summary>
        public static SecureStoreAccount Parse_BrineNex_Mobile_Entities_Cryptography_SecureStoreAccount(JsonTextReader reader, IJsonParser parser)
        {
            // Two keys are recognized: "Username" and "Properties". Properties is a nested object.
            SecureStoreAccount obj = new SecureStoreAccount();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    if (propertyName == "Username")
                    {
                        // Username is spelled with a lower-case n on the wire while the property
                        // is UserName. The serializer uses the same spelling.
                        reader.Read(); tokenType = reader.TokenType;
                        // Unlike the switch-based parsers, there is no continue here. On a JSON
                        // null, the if simply skips the assignment and the loop reads on.
                        if (tokenType != JsonToken.Null) {
                            obj.UserName = parser.ParsePrimitive<String>(reader);
                        }
                    }
                    if (propertyName == "Properties")
                    {
                        reader.Read(); tokenType = reader.TokenType;
                        if (tokenType != JsonToken.Null) {
                            // Props is parsed through the registry, which resolves to the Props
                            // parser registered in RegisterAll.
                            obj.Properties = parser.Parse<Props>(reader);
                        }
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Both members are optional, so an empty account is written as {}.
        /// </summary>
        public static void Serialize_BrineNex_Mobile_Entities_Cryptography_SecureStoreAccount(SecureStoreAccount obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.UserName != null)
            {
                // The key is "Username", to match the parser's spelling, and not the property name
                // UserName.
                writer.WritePropertyName("Username");
                writer.WriteValue(obj.UserName);
            }
            if (obj.Properties != null)
            {
                writer.WritePropertyName("Properties");
                // The nested Props serializer is called directly. A null Properties was already
                // filtered out above, so nothing dangling is written after the property name.
                Serialize_BrineNex_Mobile_Entities_Cryptography_SecureStoreAccount_Props(obj.Properties, writer);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// The stored key material is read and written as plain JSON strings. Any protection has to
        /// come from the store that holds this JSON.
        /// </summary>
        public static SecureStoreAccount.Props Parse_BrineNex_Mobile_Entities_Cryptography_SecureStoreAccount_Props(JsonTextReader reader, IJsonParser parser)
        {
            // Two keys are recognized, both strings: "CryptoPassword" and "DeviceUuid".
            SecureStoreAccount.Props obj = new SecureStoreAccount.Props();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "CryptoPassword":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // CryptoPassword is read as ordinary text, like any other string field
                            // in this class.
                            obj.CryptoPassword = parser.ParsePrimitive<String>(reader);
                            break;
                        case "DeviceUuid":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // DeviceUuid has the same key as in NewMobileAppUserSessionDTO, but
                            // the two are parsed by separate methods.
                            obj.DeviceUuid = parser.ParsePrimitive<String>(reader);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// Both strings are optional. Props with neither set is written as {}.
        /// </summary>
        public static void Serialize_BrineNex_Mobile_Entities_Cryptography_SecureStoreAccount_Props(SecureStoreAccount.Props obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            if (obj.CryptoPassword != null)
            {
                writer.WritePropertyName("CryptoPassword");
                // The value is written as a plain JSON string whenever it is non-null.
                writer.WriteValue(obj.CryptoPassword);
            }
            if (obj.DeviceUuid != null)
            {
                writer.WritePropertyName("DeviceUuid");
                writer.WriteValue(obj.DeviceUuid);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Saved screen geometry for restoring the view. All numbers are read as doubles.
        /// </summary>
        public static HomeZoneFragmentState Parse_BrineNex_Mobile_Presentation_DroidViewStates_HomeZoneFragmentState(JsonTextReader reader, IJsonParser parser)
        {
            // Six keys are recognized, matching the PascalCase property names. One is a flag, one
            // is a nested point, and four are numbers.
            HomeZoneFragmentState obj = new HomeZoneFragmentState();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "RunOnce":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // RunOnce is a plain flag read with ParsePrimitive.
                            obj.RunOnce = parser.ParsePrimitive<Boolean>(reader);
                            break;
                        case "SerializableViewCenter":
                            reader.Read(); tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // The view center is read through parser.Parse<SerializablePointF>.
                            obj.SerializableViewCenter = parser.Parse<SerializablePointF>(reader);
                            }
                            break;
                        case "CenterOffsetAxeY":
                            var valueOfCenterOffsetAxeY = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The double is narrowed to float. For example, 0.1 becomes
                            // 0.100000001490116 when widened back, and values beyond the float
                            // range become infinity.
                            obj.CenterOffsetAxeY = Convert.ToSingle(valueOfCenterOffsetAxeY.Value);
                            break;
                        case "MaxRadAvaible":
                            var valueOfMaxRadAvaible = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // MaxRadAvaible is stored as a double, with no narrowing, unlike
                            // CenterOffsetAxeY.
                            obj.MaxRadAvaible = valueOfMaxRadAvaible.Value;
                            break;
                        case "MaxShadowRadAvaible":
                            var valueOfMaxShadowRadAvaible = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // MaxShadowRadAvaible is read the same way, as a full double.
                            obj.MaxShadowRadAvaible = valueOfMaxShadowRadAvaible.Value;
                            break;
                        case "HandlerRad":
                            var valueOfHandlerRad = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // HandlerRad is the last key. A JSON null skips it through the guarded
                            // block.
                            obj.HandlerRad = valueOfHandlerRad.Value;
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// The view center is optional. RunOnce and the four numbers are always written.
        /// </summary>
        public static void Serialize_BrineNex_Mobile_Presentation_DroidViewStates_HomeZoneFragmentState(HomeZoneFragmentState obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            writer.WritePropertyName("RunOnce");
            // RunOnce is written as an explicit true or false.
            writer.WriteValue(obj.RunOnce);
            if (obj.SerializableViewCenter != null)
            {
                writer.WritePropertyName("SerializableViewCenter");
                // The point is written through its own serializer, as an {"X","Y"} object.
                Serialize_BrineNex_Mobile_Presentation_DroidViewStates_SerializablePointF(obj.SerializableViewCenter, writer);
            }
            writer.WritePropertyName("CenterOffsetAxeY");
            // The float is written, and it is widened to double again when read back, so values
            // that fit a float round-trip unchanged.
            writer.WriteValue(obj.CenterOffsetAxeY);
            writer.WritePropertyName("MaxRadAvaible");
            // The two radius values are written as doubles, exactly as they are held.
            writer.WriteValue(obj.MaxRadAvaible);
            writer.WritePropertyName("MaxShadowRadAvaible");
            writer.WriteValue(obj.MaxShadowRadAvaible);
            writer.WritePropertyName("HandlerRad");
            // HandlerRad is the last key before the object closes.
            writer.WriteValue(obj.HandlerRad);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Point with float coordinates, stored in JSON as numbers and read back through double.
        /// </summary>
        public static SerializablePointF Parse_BrineNex_Mobile_Presentation_DroidViewStates_SerializablePointF(JsonTextReader reader, IJsonParser parser)
        {
            // Two keys are recognized: "X" and "Y". Both are read as doubles and then narrowed to
            // float.
            SerializablePointF obj = new SerializablePointF();
            while (reader.Read())
            {
                JsonToken tokenType = reader.TokenType;
                if (tokenType == JsonToken.EndObject)
                    break;

                if (reader.Value != null && tokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "X":
                            var valueOfX = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType == JsonToken.Null) continue;
                            // The conversion to float is needed because ReadAsDouble returns a
                            // double, while X is a float.
                            obj.X = Convert.ToSingle(valueOfX.Value);
                            break;
                        case "Y":
                            var valueOfY = reader.ReadAsDouble();
                            tokenType = reader.TokenType;
                            if (tokenType != JsonToken.Null) {
                            // Y uses the same narrowing as X. For example, 1e39 exceeds the float
                            // range and becomes infinity.
                            obj.Y = Convert.ToSingle(valueOfY.Value);
                            }
                            break;
                    }
                }
            }

            return obj;
        }
        /// <summary>
        /// The point has no optional members, so its output always holds both keys.
        /// </summary>
        public static void Serialize_BrineNex_Mobile_Presentation_DroidViewStates_SerializablePointF(SerializablePointF obj, JsonTextWriter writer)
        {
            if (obj == null) return;
            writer.WriteStartObject();
            writer.WritePropertyName("X");
            // Both coordinates are always written, so a default point round-trips as (0, 0).
            writer.WriteValue(obj.X);
            writer.WritePropertyName("Y");
            // Y is written as a float, in the shortest form that reads back to the same float.
            writer.WriteValue(obj.Y);
            writer.WriteEndObject();
        }
    }
}
