/*
 * A ScriptableObject asset holding the bundle version and build date. It is loaded from Resources
 * as "versionInfo" and cached. The static getters return an empty string when the asset cannot be
 * loaded.
 */
using UnityEngine;
using System;


namespace Periscope {
	public class VersionInfo : ScriptableObject
	{
		/// <summary>
		/// Lies under Assets/Resources, so Resources.Load("versionInfo") finds this same file.
		/// </summary>
		public const string assetPath = "Assets/Resources/versionInfo.asset";
	
		private static VersionInfo _instance = null;
	
		public static VersionInfo Instance
		{
			get
			{
				// If the load returns nothing, _instance stays null and the load is tried again on
				// the next access.
				if (_instance == null)
					_instance = (VersionInfo)Resources.Load("versionInfo");
				return _instance;
			}
		}
	
		public string bundleVersion = "0.0.0";
		public string buildDate = string.Empty;
		
		public static string BuildDate
		{
			get
			{
				if (Instance == null)
					return String.Empty;
				return _instance.buildDate;
			}
		}
	
		public static string BundleVersion
		{
			get
			{
				if (Instance == null)
					return String.Empty;
				return _instance.bundleVersion;
			}
		}
	
	}
}
