/*
 * Derives login credentials for this device. The device's unique identifier is hashed into a
 * username, and that username is hashed into a password. Login state is read from the current
 * ParseUser session. As long as the identifier stays the same, the same pair comes out on every
 * run.
 */
using PelviVio;
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Parse;

namespace Game.Data
{
	public class UserRecord : IJsonSerializable
	{
		const string _DEVICE_ID_SALT = "DEVICE_ID_SALT_PLACEHOLDER";
		const string _PASSWORD_SALT = "PASSWORD_SALT_PLACEHOLDER"; 

		public string username;
		public string password;
		public string user_id;
		bool _loggedIn;

		public UserRecord()
		{
			
		}
		
		public UserRecord(string username, string password)
		{
			this.username = username;
			this.password = password;
		}

		public bool LoggedIn 
		{  
			get 
			{
				// Reads the SDK's current session, not this record's own fields.
				if (ParseUser.CurrentUser == null)
					return false;

				return ParseUser.CurrentUser.IsAuthenticated;
			}
		}

		static string GenerateUsername()
		{
			return Hash ( SystemInfo.deviceUniqueIdentifier, _DEVICE_ID_SALT );
		}

        public static string GeneratePassword(string username)
        {
            return Hash(username, _PASSWORD_SALT);
        }

		public static string GeneratePassword()
		{
			return Hash ( GenerateUsername (), _PASSWORD_SALT );
		}
		
		/// <summary>
		/// Returns the MD5 digest of the UTF-8 bytes as lowercase hex: 16 bytes become a
		/// 32-character string.
		/// </summary>
		static string Hash( string value, string salt )
		{
			// Convert the input string to a byte array and compute the hash. 
			byte[] data = Encoding.UTF8.GetBytes ( value );
			byte[] hash = MD5.Create().ComputeHash ( data );
			
			// Create a new Stringbuilder to collect the bytes 
			// and create a string.
			var builder = new StringBuilder ( hash.Length );

			foreach ( var b in hash )
				builder.Append ( b.ToString ( "x2" ) );

			return builder.ToString (); // Return the hexadecimal string.
		}
		
		public void FromJsonObject(JsonObject obj)
		{
			username = obj["username"].ToString ();
			user_id = obj["username"].ToString ();
			// Same value that GeneratePassword(username) returns, so a record read from JSON gets
			// the password derivable from its username.
			password = Hash ( username, _PASSWORD_SALT );
		}
		
		public JsonObject ToJsonObject()
		{
			return new JsonObject
			{
				{ "username", username },
				{ "user_id", user_id },
				{ "password", password },
			};
		}

		public static UserRecord ConstructForDevice()
		{
			var username = GenerateUsername ();
			// GeneratePassword() regenerates the same username internally, so the result equals
			// GeneratePassword(username).
			return new UserRecord ( username, GeneratePassword () );
		}
	}
}
