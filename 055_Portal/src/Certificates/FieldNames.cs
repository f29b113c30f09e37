/*
 * String keys for certificate fields, plus two fixed lists of them. Thumbprtint and Thumbprint
 * hold the same value, so either one matches the same field.
 */
using System;
using System.Collections.Generic;

namespace Portal.Certificates
{
	public static class FieldNames
	{
		public const string RawData = "raw_data";
		[Obsolete("Its typo. Use  Thumbprint instead")]
		public const string Thumbprtint = "thumbprint";
		public const string Thumbprint = "thumbprint";
		public const string Serial = "serial";
		public const string NotAfter = "not_after";
		public const string NotBefore = "not_before";
		public const string SubjectPrefix = "subject_";
		public const string IssuerPrefix = "issuer_";
		public const string IsCloud = "is_cloud";
		public const string HasCryptoProLicense = "has_cp_license";
		public const string Inn = "inn";
		public const string InnLe = "innle";
		public const string Snils = "snils";
		
		/// <summary>
		/// Yields the two date fields, not_after and then not_before.
		/// </summary>
		public static IEnumerable<string> EnumerateDateFieldNames()
		{
			yield return NotAfter;
			yield return NotBefore;
		}

		/// <summary>
		/// Yields six field names in a fixed order; raw data, the subject and issuer prefixes and
		/// the inn, innle and snils fields are not among them. Each enumeration runs the iterator
		/// again.
		/// </summary>
		public static IEnumerable<string> EnumeratePrimaryFieldNames()
		{
			yield return Serial;
			yield return NotAfter;
			yield return NotBefore;
			yield return IsCloud;
			yield return Thumbprint;
			yield return HasCryptoProLicense;
		}
	}
}
