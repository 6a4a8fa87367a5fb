/*
 * Holds the constants and data types for talking to the imaging server: a base address, multipart
 * form framing, relative endpoint paths and percent-delimited wildcard tokens. ActiveStudy and
 * PatientInfo are built through their JSON constructors. PatientInfo normalizes its name and id
 * and rewrites text by running regex replacements in order.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Newtonsoft.Json;

namespace EvviBex.Classes
{
	public static class ServerSide
	{
		public const string Website = "https://www.imaging-portal.example/";

		/// <summary>
		/// ContentType and Tail both embed this value, so changing it keeps the header and the
		/// closing delimiter in agreement.
		/// </summary>
		public const string Boundary = "AaB03x";
		public const string ContentType = "multipart/form-data; boundary=" + Boundary;
		/// <summary>
		/// Closes a multipart body with CRLF, then the boundary between two leading and two
		/// trailing dashes, then CRLF.
		/// </summary>
		public const string Tail = "\r\n--" + Boundary + "--\r\n";

		public class ActiveStudy
		{
			public enum Login_Type { eCRF_UsernameAndPassword, UsernameAndPassword, EmailAndCase }

			public string LoginUrl;
			public string UploadUrl;
			public string DisplayName;
			/// <summary>
			/// Readonly, so in code only the constructor can assign these two patterns.
			/// </summary>
			public readonly string NewNamePattern;
			public readonly string NewIdPattern;

			public string SequenceLabel = "Repeat #";
			public Custom_Controls.PatientNameAndId.Style NameAndIdStyle;
			public Dictionary<string, int> Visits;
			public bool SkipEdit;
			public bool StartSequenceChoice;
			public bool AllowMoreOptions;
			public bool CanAddSequenceValue;
			public Login_Type LoginType;
			public bool Report;

			[JsonConstructor]
			public ActiveStudy(
				string loginUrl,
				string uploadUrl,
				string displayName,
				string newNamePattern,
				string newIdPattern,
				Dictionary<string, int> visits,
				bool startSequenceChoice)
			{
				LoginUrl = loginUrl;
				UploadUrl = uploadUrl;
				DisplayName = displayName;
				NewNamePattern = newNamePattern;
				NewIdPattern = newIdPattern;
				Visits = visits;
				StartSequenceChoice = startSequenceChoice;
			}
		}

		public class PatientInfo
		{
			private string _displayName;
			public string DisplayName
			{
				get { return _displayName; }
				// Null or empty input sets NullName and stores null. Otherwise only spaces are
				// trimmed, so "  Doe " becomes "Doe", and "   " becomes "" while NullName stays
				// false.
				private set
				{
					NullName = value == null || value.Length == 0;
					_displayName = NullName ? null : value.Trim(' ');
				}
			}

			public bool NullName { get; private set; }

			private string _db_id;
			public string Db_Id
			{
				get { return _db_id; }
				// Same normalization as DisplayName, tracked by NullId.
				private set
				{
					NullId = value == null || value.Length == 0;
					_db_id = NullId ? null : value.Trim(' ');
				}
			}

			public bool NullId { get; private set; }

			public readonly Dictionary<string, string> Patterns;

			[JsonConstructor]
			public PatientInfo(string display_name, Dictionary<string, string> patterns, string db_id = null)
			{
				DisplayName = display_name;
				Db_Id = db_id;
				Patterns = patterns;				
			}

			/// <summary>
			/// Runs Patterns first, then additionalPatterns, each in enumeration order, and each
			/// replacement sees the previous output. For example, {"%PatientName%":"Doe"} then
			/// {"%visit%":"2"} turns "%PatientName%_%visit%" into "Doe_2".
			/// </summary>
			public string ApplyRegex(string expression, Dictionary<string, string> additionalPatterns = null)
			{
				foreach (KeyValuePair<string, string> pair in Patterns)
					expression = Regex.Replace(expression, pair.Key, pair.Value);

				if (additionalPatterns != null)
				{
					foreach (KeyValuePair<string, string> pair in additionalPatterns)
						expression = Regex.Replace(expression, pair.Key, pair.Value);
				}
				return expression;
			}

			public override string ToString() => DisplayName;
			// Equal to another patient with the same display name, or to that name itself.
			public override bool Equals(object name) => name is PatientInfo other ? DisplayName == other.DisplayName : DisplayName != null && DisplayName.Equals(name);
			/// <summary>
			/// Hashes DisplayName alone, so patients with equal names share a hash, as Equals
			/// requires.
			/// </summary>
			public override int GetHashCode() => unchecked(1460282102 * -1521134295) + EqualityComparer<string>.Default.GetHashCode(DisplayName);
		}

		public enum SendType { ActiveStudy, Research, SecondOpinion }

		/// <summary>
		/// Relative paths with no leading slash.
		/// </summary>
		public struct Urls
		{
			public const string ActiveStudies = "mriportal/anonymizerstudies/";
			public const string StaticLogin = "mriprtl/uploads_html.login";
			public const string StaticUpload = "mriprtl/uploads_html.auto_upload";
			public const string CheckVersion = "mriportal/checkversion/dicomanonwin/";
			public const string AnonymizerDownload = "mriportal/anonymizerdownload/";
		}

		/// <summary>
		/// '%' is not a regex metacharacter, so these tokens match literally when used as
		/// ApplyRegex keys.
		/// </summary>
		public struct WildCards
		{
			public const string RepeatNumber = "%repeat%";
			public const string VisitIndicator = "%visit%";
			public const string PatientName = "%PatientName%";
			public const string PatientId = "%PatientId%";
			public const string CaseNumber = "%CaseNumber%";
		}		
	}
}
