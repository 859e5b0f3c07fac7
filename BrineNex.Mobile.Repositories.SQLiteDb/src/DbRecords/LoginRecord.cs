/*
 * Maps the Logins table, one row per user name, holding profile, consent and token data plus
 * country bounds.
 */
using System;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("Logins")]
	public class LoginRecord : DbRecordBase
	{
		[PrimaryKey]
		public String		UserName		{get;set;}
		public String		Password		{get;set;}
		public String		FirstName		{get;set;}
		public String		LastName		{get;set;}
		public String		Role			{get;set;}
		public String		CountryCode		{get;set;}
		public Boolean		AcceptTermsAndCondsOfGdpr	{get;set;}
		/// <summary>
		/// This consent is nullable, so it has three states: true, false, or null when no answer is
		/// stored, unlike the plain Boolean above.
		/// </summary>
		public Nullable<Boolean>AcceptCountrySpecificTermsAndConds{get;set;}
		public String		AuthToken		{get;set;}
		public DateTime?	RegisteredForPushNotificationsOn {get;set;}
		public DateTime?	AuthTokenObtainedOn	{get;set;}
		public String		PushNotificationsToken	{get;set;}

		/// <summary>
		/// The CountryBounds_ columns flatten one set of bounds into scalars: a country code and
		/// three latitude/longitude pairs (Ne, Sw, Marker).
		/// </summary>
		public String		CountryBounds_CountryCode {get;set;}
		public Double		CountryBounds_NeLatitude {get;set;}
		public Double		CountryBounds_NeLongitude {get;set;}
		public Double		CountryBounds_SwLatitude {get;set;}
		public Double		CountryBounds_SwLongitude {get;set;}
		public Double		CountryBounds_MarkerLatitude {get;set;}
		public Double		CountryBounds_MarkerLongitude {get;set;}
	}
} // namespace
