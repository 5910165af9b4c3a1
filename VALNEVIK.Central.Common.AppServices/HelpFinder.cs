using System;
using System.Text;
using System.IO;
using System.Net;
using System.Xml;
using System.Globalization;

namespace VALNEVIK.Central.Common.AppServices
{
	/// <summary>
	/// This class provides the Help location service used by applications
	/// </summary>
	public class HelpFinder
	{
		private const string MergedHelpDir = "MergedHelp";

		private const string DynamicMergeDir = "DynamicMerge";

		private const string OfflineHelpBaseDir = "OfflineHelp";

		private const string PopupsDir = "popups";

		private const string ProductsHelpInfoXml = "ProductsHelpInfo.xml";

		private const string UrlHelpConfigKey = "VPM4Help";

		private const string HelpFolder="Help";

		private const string IndexHtm="index.htm";

		private const string IndexHtml="index.html";

		/// <summary>
		/// Currently use constant for Region code AU and NZ.
		/// Will use for Online helps
		/// </summary>
		private const string AuRegion = "AU";

		private const string NzRegion = "NZ";

		/// <summary>
		/// Segmenations (AE or AO)
		/// </summary>
		private const string AeSegment = "AE";

		private const string AoSegment = "AO";

        private const string OfflineHelpVersion = "OfflineHelp.ini";

        /// <summary>
        /// Message telling customers to update their help files through the Help Centre.
        /// This is used in the CheckOfflineHelpFileVersion method to display the message when
        /// a newer Help Centre/patch is found.
        /// </summary>
        private const string UpdateOfflineHelpMessage = @"The help is out of date. To update your offline help:
1. Connect to the internet.
2. From the product click Help (or Help > Help) to open the Help Centre.
3. Click the Download Help link.
4. Run the offline help download file.";

        /// <summary>
        /// True if VPM4Help is a UR. False otherwise.
        /// </summary>
        private static bool? _isUrlHelp = null;

        /// <summary>
        /// Equal to the value of the VPM4Help key in the config file. 
        /// May be a file path, url, or empty.
        /// </summary>
        private static string _urlHelpPath;

        /// <summary>
        /// instead of using EnvironmentHelper.DeployFolder to find the help path.
        /// this value should be the installation folder
        /// </summary>
        public static string ExternallySetDeployFolder { get; set; }

        /// <summary>
        /// Use this property if the help file is not on My Help web site. The value needs to be set before the first
        /// call to the HelpFinder.Instance.
        /// </summary>
        public static string AlternativeOnlineHelpBaseUrl { get; set; }

        /// <summary>
        /// Provide a value indicating whether the help path is a URL or not.
        /// </summary>
        public static bool IsUrlHelp
        {
            get
            {
                // The config key is read once per process; later changes to the config value are
                // not picked up, and _urlHelpPath is only set here, so HelpPath and MergedHelpPath
                // must read IsUrlHelp before using it.
                if (_isUrlHelp == null)
                {
                    _urlHelpPath = AppSettingsWrapper.Get(UrlHelpConfigKey, string.Empty);
                    _isUrlHelp = FileSysUtility.IsUrl(_urlHelpPath);
                }
                return (_isUrlHelp.Value);
            }
        }

        /// <summary>
        /// Returns the full path of the help folder.
        /// </summary>
        public static string HelpPath
        {
            get
            {
                // A deploy folder set from outside wins over both the URL setting and the install
                // folder.
                if (!string.IsNullOrEmpty(ExternallySetDeployFolder))
                {
                    return FileSysUtility.Combine(ExternallySetDeployFolder, MergedHelpDir, DynamicMergeDir);
                }

                if (IsUrlHelp)
                {
                    // Drops the last segment of the configured URL, so a URL to a page yields the
                    // folder that holds it.
                    return StringHelper.LeftOfRightmostOf(_urlHelpPath, '/');
                }
                else
                {
                    String installFolder = EnvironmentHelper.DeployFolder;
                    return FileSysUtility.Combine(installFolder, MergedHelpDir, DynamicMergeDir);
                }
            }
        }

        public static string OfflineHelpPath
        {
            get
            {
                if (!string.IsNullOrEmpty(ExternallySetDeployFolder))
                {
                    return FileSysUtility.Combine(ExternallySetDeployFolder, OfflineHelpBaseDir);
                }
                String installFolder = EnvironmentHelper.DeployFolder;
                return FileSysUtility.Combine(installFolder, OfflineHelpBaseDir); 
            }
        }

        public static string MergedHelpPath
        {
            get
            {
                if (!string.IsNullOrEmpty(ExternallySetDeployFolder))
                {
                    return FileSysUtility.Combine(ExternallySetDeployFolder, MergedHelpDir);
                }
                else if (IsUrlHelp)
                {
                    var path = StringHelper.LeftOfRightmostOf(_urlHelpPath, '/');
                    // A URL help path that ends in the dynamic merge folder is stepped up one more
                    // level so it points at the merged help root, matching the local layout.
                    if (path.EndsWith(DynamicMergeDir))
                        return StringHelper.LeftOfRightmostOf(path, '/');
                    else
                        return path;
                }
                else
                {
                    String installFolder = EnvironmentHelper.DeployFolder;
                    return FileSysUtility.Combine(installFolder, MergedHelpDir);
                }
            }
        }

        /// <summary>
        /// The Help folder will change from Profile to Profile and from Version to Version. 
        /// Therefore the ProductsHelpInfo xml will be needed to look up up these information.
        /// </summary>
        public static string ProductsHelpInfoPath
        {
            get
            {
                return (FileSysUtility.Combine(HelpFinder.MergedHelpPath, HelpFinder.ProductsHelpInfoXml));
            }
        }

		/// <summary>
		/// Get the OnlineHelpUrl from web, whether provided via alternative setting or via constants.
		/// 
		/// Allow setting a different alternative base URL for the help
		/// </summary>
		public static string OnlineHelpBaseUrl
		{
			get
			{
				// An alternative base URL, when set, skips the network lookup in ReadHelpUrl
				// entirely.
				if (string.IsNullOrEmpty(AlternativeOnlineHelpBaseUrl))
					return ReadHelpUrl;
				return AlternativeOnlineHelpBaseUrl;
			}
		}

		/// <summary>
		/// Get Help Url, helpFile is lazy
		/// </summary>
		public static string ReadHelpUrl
		{
			get
			{
				string helpUrl = "";
				// The resolved URL is cached in AppDomain data, so the HEAD request and download
				// happen at most once per application domain.
				object cachedUrl = AppDomain.CurrentDomain.GetData("OnlineHelpUrl");
				if (cachedUrl == null)
				{
					WebClient webClient = new WebClient();
					// Create a URI instance to be used in the if statement below
					Uri uri = null;
					//our code must first check to see it it has a URL
					string onlineHelpTextFileUrl = AppSettingsWrapper.Get("OnlineHelpTextUrl", "http://help.example/");
					// A "{0}" in the configured URL is replaced with the root assembly's file
					// version as major.minor.build, for example 5.4.10.
					onlineHelpTextFileUrl = onlineHelpTextFileUrl.Replace("{0}",
																		  string.Format("{0}.{1}.{2}",
																						RuntimeWrapper.RootAssemblyVersionInfo.FileMajorPart,
																						RuntimeWrapper.RootAssemblyVersionInfo.FileMinorPart,
																						RuntimeWrapper.RootAssemblyVersionInfo.FileBuildPart));
					if (RemoteFileExists(onlineHelpTextFileUrl))
					{
						System.IO.Stream dataStream = webClient.OpenRead(onlineHelpTextFileUrl.ToString());
						System.IO.StreamReader reader = new System.IO.StreamReader(dataStream);
						helpUrl = reader.ReadToEnd().Trim();
					}
					// Anything that does not parse as an absolute URI, including an empty result
					// when the text file is missing, falls back to the default URL setting.
					if (!Uri.TryCreate(helpUrl, UriKind.Absolute, out uri) || null == uri)
					//if the key isn't there, then there is nothing defined, or, ths string seems to be a UNC instead of a URL, then use the default value
					{
						helpUrl = AppSettingsWrapper.Get("OnlineHelpDefaultUrl", "http://help.example/");
					}
					AppDomain.CurrentDomain.SetData("OnlineHelpUrl", helpUrl);
				}
				else
				{
					helpUrl = cachedUrl.ToString();
				}
				return helpUrl;
			}
		}

		/// <summary>
		/// Check to see if the url exists, really only used for the Help Url check
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		private static bool RemoteFileExists(string url)
		{
			try
			{
				// Any failure, including a non-HTTP scheme that makes the cast yield null, counts
				// as the file not existing.
				HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
				// HEAD checks existence without downloading the body.
				request.Method = "HEAD";
				HttpWebResponse response = request.GetResponse() as HttpWebResponse;
				return response.StatusCode == HttpStatusCode.OK;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Retrieve online help url
		/// </summary>
		public static string GetOnlineHelpUrl(string helpTag, string regionCode, string segmentationMode,
											  bool hasPm, bool hasProfiles, bool hasStatReporter)
		{
			HelpParameters helpParameters;
			helpParameters.HelpTag = helpTag;
			helpParameters.RegionCode = regionCode;
			helpParameters.SegmentationMode = segmentationMode;
			helpParameters.HasPm = hasPm;
			helpParameters.HasProfiles = hasProfiles;
			helpParameters.HasStatReporter = hasStatReporter;
			helpParameters.IsOnline = true;

			StringBuilder builder = new StringBuilder();
			builder.Append(OnlineHelpBaseUrl);

			builder.Append(BuildHelpPath(helpParameters));

			return builder.ToString();
		}

		/// <summary>
		/// Retrieve offline help url
		/// </summary>
		public static string GetOfflineHelp(string helpTag, string regionCode, string segmentationMode,
										    bool hasPm, bool hasProfiles, bool hasStatReporter)
		{
            // Read once so the same base path is used for both the lookup and the version check.
            var offlineHelpPath = OfflineHelpPath;
			HelpParameters helpParameters;
			helpParameters.HelpTag = helpTag;
			helpParameters.RegionCode = regionCode;
			helpParameters.SegmentationMode = segmentationMode;
			helpParameters.HasPm = hasPm;
			helpParameters.HasProfiles = hasProfiles;
			helpParameters.HasStatReporter = hasStatReporter;
			helpParameters.IsOnline = false;

			StringBuilder builder = new StringBuilder();

			// Only checks that at least one region/segment folder is installed, not the one this
			// request needs.
			if (CheckOfflineBaseHelpFolderExists())
            {
                builder.Append(Path.Combine(offlineHelpPath, BuildHelpPath(helpParameters)));

				// The built path can carry a "#context/tag" suffix, which the existence check
				// strips off.
				if (
					!CheckOfflineHelpFileExists(
						builder))
				{
					Logger.Instance.Error(
						string.Format("\"{0}\" file and/or folder could not be found", OfflineHelpBaseDir));
					// A missing help file gives the caller an empty string rather than a broken
					// path.
					builder = new StringBuilder();
				}
                else if (CheckOfflineHelpFileVersion(offlineHelpPath))
                {
                    MessageService.ShowWarning(UpdateOfflineHelpMessage);
                }
            }
            else
            {
                Logger.Instance.Error(string.Format("\"{0}\" folder could not be found", OfflineHelpBaseDir));
            }

			return builder.ToString();
		}

		/// <summary>
		/// Helper function for GetOnlineHelpUrl and GetOfflineHelp.
		/// Builds url address without host/path.
		/// </summary>
		private static string BuildHelpPath(HelpParameters helpParameters)
		{
			StringBuilder url = new StringBuilder();
			char directorySeparatorChar = helpParameters.DirectorySeparator;
			string helpFolderWithSeparator = HelpFolder + directorySeparatorChar;

			//if no AU / NZ always go to help/dir
			if (string.IsNullOrEmpty(helpParameters.RegionCode) || helpParameters.RegionCode.Length < 2)
			{
				url.Append(helpFolderWithSeparator);
				return url.ToString();
			}

			//if not AU or NZ always go to help/dir
			if (helpParameters.RegionCode.Length >= 2 && helpParameters.RegionCode.Trim().ToUpper() != HelpFinder.AuRegion
				&& helpParameters.RegionCode.Trim().ToUpper() != HelpFinder.NzRegion)
			{
				url.Append(helpFolderWithSeparator);
				return url.ToString();
			}

			//if no segmentation, always go to help/dir
			if (string.IsNullOrEmpty(helpParameters.SegmentationMode) || helpParameters.SegmentationMode.Length < 2)
			{
				url.Append(helpFolderWithSeparator);
				return url.ToString();
			}

			//if not AO or AE segmentations always go to help/dir
			if (helpParameters.SegmentationMode.Length >= 2
				&& helpParameters.SegmentationMode.Substring(0, 2).ToUpper() != HelpFinder.AoSegment 
				&& helpParameters.SegmentationMode.Substring(0, 2).ToUpper() != HelpFinder.AeSegment)
			{
				url.Append(helpFolderWithSeparator);
				return url.ToString();
			}

			// The region and segmentation are appended exactly as passed, without trimming or
			// upper-casing, though the checks above compared them trimmed and upper-cased.
			url.AppendFormat(@"{0}{1}", helpParameters.RegionCode, directorySeparatorChar);//AU / NZ folder

            url.AppendFormat(@"{0}{1}", helpParameters.SegmentationMode, directorySeparatorChar);//AE / AO folder

			//check if the <<offlinehelp base>>\AU|NZ\AO||AE folder exists (offline only)
			if (!helpParameters.IsOnline && !CheckOfflineHelpPathExists(url, helpFolderWithSeparator))
			{
				Logger.Instance.Error(string.Format("'{0}' folder could not be found", Path.Combine(url.ToString(), helpFolderWithSeparator)));

				//just return the default home page
				return Path.Combine(url.ToString(), IndexHtml);
			}

			if (!string.IsNullOrEmpty(helpParameters.HelpTag))
			{
				url.Append(helpFolderWithSeparator);
				url.Append(GetIndexFile(helpParameters));
				
				// The context tag always uses '/', even in offline file paths, e.g.
				// AU\AO\Help\indexT.htm#context/tag.
				char tagSeparator = '/';
				url.AppendFormat("#context{0}{1}", tagSeparator, helpParameters.HelpTag);
			}
			else
			{
				url.Append(IndexHtml);
			}
			return url.ToString();
		}

		/// <summary>
		/// Check the HelpTag folder
		/// </summary>
		private static bool CheckOfflineHelpPathExists(StringBuilder helpPath, string helpFolder)
		{
		    string directory = FileSysUtility.Combine(OfflineHelpPath, helpPath.ToString(), helpFolder);
			return Directory.Exists(directory);
		}

		/// <summary>
		/// Check the Help folders exist
		/// </summary>
		private static bool CheckOfflineBaseHelpFolderExists()
		{
			string auFolder = Path.Combine(OfflineHelpPath, AuRegion);
			string auAOFolder = Path.Combine(auFolder, AoSegment);
			string auAEFolder = Path.Combine(auFolder, AeSegment);
			string nzFolder = Path.Combine(OfflineHelpPath, NzRegion);
			string nzAOFolder = Path.Combine(nzFolder, AoSegment);
			string nzAEFolder = Path.Combine(nzFolder, AeSegment);
			
			return Directory.Exists(auAOFolder) || Directory.Exists(auAEFolder) || 
				Directory.Exists(nzAOFolder) || Directory.Exists(nzAEFolder);
		}
		/// <summary>
		/// Check offline html file
		/// </summary>
		private static bool CheckOfflineHelpFileExists(StringBuilder helpPath)
		{
			// Get the path (<offlineHelp>\AU|AU\CAT\WebHelp\Index.htm) without the hash tag context
			string helpFileName = StringHelper.LeftOfRightmostOf((helpPath.ToString()), '#');
			return File.Exists(helpFileName);
		}
		/// <summary>
		/// Determine the full file name of the html file (i.e. index.html, index.indexTs.html)
		/// </summary>
		/// <param name="helpParameters">HelpParameters</param>
		/// <returns>a string value</returns>
		private static string GetIndexFile(HelpParameters helpParameters)
		{
			// Any region other than NZ, compared case-insensitively, is treated as AU.
			if (helpParameters.RegionCode.ToUpper() != HelpFinder.NzRegion)
			{
				return GetAuIndexFile(helpParameters); 
			}
			
			return GetNzIndexFile();
		}
		/// <summary>
		/// Determine the full file name of the html file for AU
		/// </summary>
		/// <param name="helpParameters">HelpParameters</param>
		/// <returns>a string value</returns>
		private static string GetAuIndexFile(HelpParameters helpParameters)
		{
			// Compared on the first two letters in upper case, as BuildHelpPath checks them.
			if (helpParameters.SegmentationMode.Substring(0, 2).ToUpper() == HelpFinder.AoSegment)
			{
				if (helpParameters.HasPm)
				{
					return IndexHtm;
				}
					
				if (!helpParameters.HasStatReporter)
				{
					return "indexT.htm";
				}
					
				return "indexCAT.htm";
			}
			else //AE
			{
				if (helpParameters.HasPm && helpParameters.HasProfiles)
				{
					return "index_Profiles.htm";
				}
				else if (!helpParameters.HasPm && helpParameters.HasProfiles)
				{
					return "index_Tax_Profiles.htm";
				}
				else if (helpParameters.HasPm || helpParameters.HasProfiles)
				{
					return IndexHtm;
				}
					
				return "index_Tax.htm";
			}
		}
		/// <summary>
		/// Determine the full file name of the html file for NZ
		/// </summary>
		/// <returns>a string value</returns>
		private static string GetNzIndexFile()
		{
			return IndexHtm;
		}

		/// <summary>
		/// Parse the xml file and returns the xml document
		/// </summary>
		/// <param name="fullFilePath"></param>
		/// <returns>An xml document</returns>
		private XmlDocument GetXmlDocument(string fullFilePath)
		{
			XmlDocument document = new XmlDocument();
			// A null resolver stops the document from fetching external DTDs or entities.
			document.XmlResolver = null;
			try
			{
				if (FileSysUtility.IsUrl(fullFilePath))
				{
					WebRequest request = WebRequest.Create(fullFilePath);
					using (WebResponse response = request.GetResponse())
					{
						using (Stream stream = response.GetResponseStream())
						{
							document.Load(stream);
						}
					}
				}
				else
				{
					document.Load(fullFilePath);
				}
			}
			catch (Exception exp)
			{
				string methodName = string.Format("{0}.{1}", GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
				string message = string.Format("{0} - error when creating XmlDocument: {1}.", methodName, fullFilePath);
				Logger.Instance.Error(message, exp);
			}
			// On failure an empty document is returned, which callers detect by its empty
			// OuterXml.
			return document;
		}

		/// <summary>
		/// This method will parse the ProductHelpInfo file to get the mapping file in which
		/// the help tag be can be found.
		/// </summary>
		/// <param name="productName">The DataFile.ProfileName</param>
		/// <returns>The relative file path to the mapping file</returns>
		private string GetMappingFileSubPath(string productName)
		{
			string mappingFileSubPath = string.Empty;

			XmlDocument document = GetXmlDocument(ProductsHelpInfoPath);
			if (!string.IsNullOrEmpty(document.OuterXml))
			{
				// The product name is inserted into the XPath unescaped, so a name containing a
				// quote makes the query fail.
				string xpathToProduct = string.Format("Products/Product[@Name='{0}']", productName);
				XmlNode productNode = document.SelectSingleNode(xpathToProduct);
				if (productNode != null)
				{
					mappingFileSubPath = productNode.Attributes.GetNamedItem("XmlFilePath").Value;
					// Normalises to backslashes and strips leading separators so the value can be
					// combined as a relative path.
					mappingFileSubPath = mappingFileSubPath.Replace('/', '\\');
					mappingFileSubPath = mappingFileSubPath.TrimStart(new char[] { '\\', ' ' }); //Remove "\\" and "  "
                    mappingFileSubPath = mappingFileSubPath.TrimEnd(); // must have this extra call, as AFCentralDataService1Business.xml has lots of troublesome whitespace that needs to be removed.
				}
			}

			Logger.Instance.Debug(string.Format("GetMappingFileSubPath - mappingFileSubPath: {0}", mappingFileSubPath));
			return mappingFileSubPath;
		}

		/// <summary>
		/// This method will parse the product mapping file to extract the relative link of the html help file.
		/// </summary>
		/// <param name="mappingFileSubPath">This represent the WebHelp mapping file.</param>
		/// <param name="helpTag">This represent the topic of the help</param>
		/// <returns>The relative link to the help file.</returns>
		private string FindRelativeLink(string mappingFileSubPath, string helpTag)
		{
			string helpLink = string.Empty;

			//try to detect whether this is a DynamicMerge help project, if not use 'MergedHelp' as the version detector.
			var fullFilePath = FileSysUtility.Combine(HelpFinder.MergedHelpPath, mappingFileSubPath);
			XmlDocument document = GetXmlDocument(fullFilePath);
			if (!string.IsNullOrEmpty(document.OuterXml))
			{
				// Create the XmlNamespaceManager.
				XmlNamespaceManager namespaceManager = new XmlNamespaceManager(document.NameTable);

				// Add the namespace used in books.xml to the XmlNamespaceManager.
				namespaceManager.AddNamespace("wwh", "urn:WebWorks-Help-Book-Files-Schema");

				string xpathToTopic = string.Format("wwh:WebWorksHelpBook/wwh:TopicMap/wwh:Topic[@name='{0}']", helpTag);

				XmlNode topicNode = document.SelectSingleNode(xpathToTopic, namespaceManager);
				if (topicNode == null)
				{
					string methodName = string.Format("{0}.{1}", GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
					string message = string.Format("{0} - cannot find {1} in file {2}.", methodName, helpTag, fullFilePath);
					Logger.Instance.Error(message);
				}
				else
				{					
					helpLink = topicNode.Attributes.GetNamedItem("href").Value;
				}
			}

			Logger.Instance.Debug(string.Format("FindRelativeLink - helpLink: {0}", helpLink));
			return helpLink;
		}

		/// <summary>
		/// Search the Help file based on helpTag. CallHelp and HelpProvider will use this method to go to the right page.
		/// </summary>
		/// <param name="productName"></param>
		/// <param name="helpTag"></param>
		/// <returns></returns>
		public string FindHelpFile(string productName, string helpTag)
		{
			string helpUrl = string.Empty;
			string mappingFileSubPath = GetMappingFileSubPath(productName);
			if (!string.IsNullOrEmpty(mappingFileSubPath))
			{
				// find url if the file is dynamically merged.
				string topFolder = StringHelper.LeftOf(mappingFileSubPath, @"\wwhdata");
				// For dynamically merged help the leading DynamicMerge folder is dropped, leaving
				// the project folder under HelpPath.
				if (topFolder.StartsWith(DynamicMergeDir, StringComparison.OrdinalIgnoreCase))
				{
					topFolder = StringHelper.RightOf(topFolder, '\\');
				}

				string helpLink = FindRelativeLink(mappingFileSubPath, helpTag);

				if (!string.IsNullOrEmpty(helpLink))
				{
					helpUrl = FileSysUtility.Combine(HelpPath, topFolder, helpLink);
				}
			}
			return helpUrl;
		}

		/// <summary>
		/// Search the popup file based on helpTag. CallHelp and HelpProvider will use this method to go to the right popup.
		/// </summary>
		/// <param name="productName"></param>
		/// <param name="helpTag"></param>
		/// <returns></returns>
		public string FindPopupFile(string productName, string helpTag)
		{
			string helpUrl = string.Empty;
			string mappingFileSubPath = GetMappingFileSubPath(productName);
			if (!string.IsNullOrEmpty(mappingFileSubPath))
			{
				// find url if the file is dynamically merged.
				string topFolder = StringHelper.LeftOf(mappingFileSubPath, '\\');
				if (string.Compare(topFolder, DynamicMergeDir, true, CultureInfo.InvariantCulture) == 0)
				{
					string dynamicAndProj = StringHelper.LeftOf(mappingFileSubPath, '\\', 2);
					topFolder = StringHelper.RightOf(dynamicAndProj, '\\');
				}

				string helpLink = FindRelativeLink(mappingFileSubPath, helpTag);

				if (!string.IsNullOrEmpty(helpLink))
				{
					// Popup files are named from the topic link, e.g. "page.htm#topic" becomes
					// "page-topic.htm".
					string popUpFile = helpLink.Replace(".htm#", "-");
					popUpFile += ".htm";
					helpUrl = FileSysUtility.Combine(HelpPath, topFolder, PopupsDir, popUpFile);
				}
			}
			return helpUrl;
		}

        /// <summary>
        /// Check whether there is a new Help Centre/Help patch.
        /// </summary>
        /// <returns>True if the patch/Help Centre file exists and the version number is valid. False otherwise.</returns>
        private static bool CheckOfflineHelpFileVersion(string offlineHelpBase)
        {
            var filePath = Path.Combine(offlineHelpBase, OfflineHelpVersion);
            if (!File.Exists(filePath))
                return false;

            var versionText = File.ReadAllText(filePath);
            int version;
            // Any positive integer in the file means newer help is available; a missing file,
            // unparsable text or zero means no warning.
            return int.TryParse(versionText, out version) && version > 0;
        }

		#region internal

        /// <summary>
        /// help parameters
        /// </summary>
        private struct HelpParameters
        {
            public string HelpTag;
            public string RegionCode;
            public string SegmentationMode;
            public bool HasPm;
            public bool HasProfiles;
            public bool HasStatReporter;
            public bool IsOnline;
            public char DirectorySeparator
            {
                // Online paths use '/' for URLs; offline paths use the platform's directory
                // separator.
                get { return IsOnline ? '/' : Path.DirectorySeparatorChar; }
            }
        }
		#endregion
	}
}
