/*
 * Checks help-file lookup, environment values and small helpers against real files, the current
 * user's registry and a local HTTP listener. HelpTree builds a throwaway deploy folder holding a
 * merged-help product index, a WebWorks topic map and one offline index page. The help finder test
 * sets HelpFinder's static deploy folder and online base URL before creating a finder, and those
 * statics are shared by every test in the process. The other tests cover registry-backed login
 * values, the connection probe, AO-mode resource lookup, delimited-line parsing and loading images
 * from the Images folder.
 */
using System;
using System.IO;
using Microsoft.Win32;
using VALNEVIK.Central.Common;
using VALNEVIK.Central.Common.AppServices;
using VALNEVIK.Tests;
using Xunit;

namespace VALNEVIK.Central.Common.AppServices.Tests
{
    public class HelpAndEnvironmentTests
    {
        private static string HelpTree()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // Mirrors the path named in the product index below, which the finder resolves under
            // MergedHelp.
            var files = Directory.CreateDirectory(Path.Combine(root, "MergedHelp", "DynamicMerge", "Tax", "wwhdata", "xml")).FullName;
            File.WriteAllText(Path.Combine(root, "MergedHelp", "ProductsHelpInfo.xml"),
                "<Products><Product Name='Tax' XmlFilePath='/DynamicMerge/Tax/wwhdata/xml/files.xml ' /></Products>");
            File.WriteAllText(Path.Combine(files, "files.xml"),
                "<WebWorksHelpBook xmlns='urn:WebWorks-Help-Book-Files-Schema'><TopicMap><Topic name='returns' href='lodge.htm#step1' /></TopicMap></WebWorksHelpBook>");
            var offline = Directory.CreateDirectory(Path.Combine(root, "OfflineHelp", "AU", "AE", "Help")).FullName;
            File.WriteAllText(Path.Combine(offline, "index_Tax.htm"), "<html/>");
            return root;
        }

        [Fact]
        public void Help_finder_finds_topics_popups_and_offline_and_online_urls()
        {
            var root = HelpTree();
            HelpFinder.ExternallySetDeployFolder = root;
            HelpFinder.AlternativeOnlineHelpBaseUrl = "http://127.0.0.1/help/";
            var finder = new HelpFinder();

            // The topic href is joined to the product folder. For the popup, "lodge.htm#step1"
            // becomes "popups/lodge-step1.htm".
            Assert.Equal(Path.Combine(root, "MergedHelp", "DynamicMerge", "Tax", "lodge.htm#step1"), finder.FindHelpFile("Tax", "returns"));
            Assert.Equal(Path.Combine(root, "MergedHelp", "DynamicMerge", "Tax", "popups", "lodge-step1.htm"), finder.FindPopupFile("Tax", "returns"));
            // An unknown topic gives an empty string, not null or an exception.
            Assert.Equal(string.Empty, finder.FindHelpFile("Tax", "unknown-topic"));
            // Offline help is found only because index_Tax.htm was written for AU/AE, and the
            // topic is appended as a "#context/" fragment.
            Assert.Equal(Path.Combine(root, "OfflineHelp", "AU/AE/Help/index_Tax.htm#context/returns"),
                HelpFinder.GetOfflineHelp("returns", "AU", "AE", false, false, false));
            // With the first two flags set, the offline lookup returns empty even though the file
            // exists.
            Assert.Equal(string.Empty, HelpFinder.GetOfflineHelp("returns", "AU", "AE", true, true, false));
            // Online URLs are built from the country and mode codes. NZ/AO gives index.htm, the
            // last flag turns AU into indexCAT.htm, US gives only the bare Help folder, and an
            // empty topic gives the region's index.html.
            Assert.Equal("http://127.0.0.1/help/NZ/AO/Help/index.htm#context/returns", HelpFinder.GetOnlineHelpUrl("returns", "NZ", "AO", false, false, false));
            Assert.Equal("http://127.0.0.1/help/AU/AO/Help/indexCAT.htm#context/t", HelpFinder.GetOnlineHelpUrl("t", "AU", "AO", false, false, true));
            Assert.Equal("http://127.0.0.1/help/Help/", HelpFinder.GetOnlineHelpUrl("t", "US", "AO", false, false, false));
            Assert.Equal("http://127.0.0.1/help/AU/AE/index.html", HelpFinder.GetOnlineHelpUrl("", "AU", "AE", false, false, false));
        }

        [Fact]
        public void Online_help_base_falls_back_to_the_default_url()
        {
            // Clearing the alternative base makes OnlineHelpBaseUrl fall back to its default,
            // which is expected here to be the same local address.
            HelpFinder.AlternativeOnlineHelpBaseUrl = null;

            Assert.Equal("http://127.0.0.1/help/", HelpFinder.OnlineHelpBaseUrl);
        }

        [Fact]
        public void Environment_and_runtime_values_come_from_registry_and_process()
        {
            // Writes the login values under the current user's settings key. Each read of
            // EnvironmentHelper sees the latest value, as the change to EmpId below shows.
            using (var login = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\VB and VBA Program Settings\CentralConnection\Login"))
            {
                login.SetValue("EmpId", "17");
                login.SetValue("User", "alice");
                Assert.Equal(17, EnvironmentHelper.LoginEmpId);
                Assert.Equal("alice", EnvironmentHelper.LoginUser);
                // A value that does not parse as an integer gives -1.
                login.SetValue("EmpId", "seventeen");
                Assert.Equal(-1, EnvironmentHelper.LoginEmpId);
            }

            // The default log header includes the current thread's UI culture name.
            Assert.Contains(System.Threading.Thread.CurrentThread.CurrentUICulture.Name, RuntimeWrapper.GetDefaultLogFileHeader());
        }

        [Fact]
        public void Internet_checks_use_the_network_state_and_the_url()
        {
            using (var listener = new TestListener())
            {
                // The listener answers, so the probe succeeds. Nothing listens on port 1 of the
                // loopback address in this test, so that probe fails.
                Assert.True(InternetConnectionService.TestInternetConnection(listener.Url));
                Assert.False(InternetConnectionService.TestInternetConnection("http://127.0.0.1:1/"));
            }
        }

        [Fact]
        public void Af_core_resources_prefer_the_AO_mode_variant_in_AO_mode()
        {
            var resources = new AfCoreResourceManager();
            try
            {
                // IsAOMode is static, and the finally block resets it so other tests see the
                // default mode.
                ResourceService.IsAOMode = false;
                Assert.Equal("Clients", resources.GetString("ClientListTitle"));
                ResourceService.IsAOMode = true;
                // In AO mode a key's AO variant wins when one exists, a key without one falls back
                // to the plain string, and an unknown key gives null.
                Assert.Equal("Entities", resources.GetString("ClientListTitle"));
                Assert.Equal("Save", resources.GetString("SaveButton"));
                Assert.Null(resources.GetString("Missing"));
            }
            finally
            {
                ResourceService.IsAOMode = false;
            }
        }

        [Fact]
        public void String_helper_parses_and_cuts_text()
        {
            // Spaces outside quotes are trimmed, a doubled quote inside quotes yields one quote,
            // and a comma inside quotes is kept. The result is three fields: a, x"y, z and b.
            Assert.Equal(new[] { "a", "x\"y, z", "b" }, StringHelper.ParseDelimitedLine("a, \"x\"\"y, z\" ,b", ',', '"'));
            // Quotes may open and close mid-field. They are dropped and the comma between them is
            // kept, giving one field, abc,de.
            Assert.Equal(new[] { "abc,de" }, StringHelper.ParseDelimitedLine("ab\"c,d\"e", ',', '"'));
            // LeftOfRightmostOf cuts at the last dot, RightOf at the first, and LeftOf with a
            // count of 2 at the second dot. A separator that is absent returns the whole string.
            Assert.Equal("a.b", StringHelper.LeftOfRightmostOf("a.b.c", '.'));
            Assert.Equal("b.c", StringHelper.RightOf("a.b.c", '.'));
            Assert.Equal("a.b", StringHelper.LeftOf("a.b.c", '.', 2));
            Assert.Equal("mid", StringHelper.Between("x[mid]y", '[', ']'));
            Assert.Equal(2, StringHelper.Count("a.b.c", '.'));
            Assert.Equal("whole", StringHelper.LeftOf("whole", "/oauth2"));
        }

        [Fact]
        public void Images_are_loaded_from_the_images_folder()
        {
            // Images reads from an Images folder beside the test binaries, so the file is written
            // there first.
            var folder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images"));
            new System.Drawing.Bitmap(4, 3).Save(System.IO.Path.Combine(folder.FullName, "blank.png"), System.Drawing.Imaging.ImageFormat.Png);

            using (var image = Images.GetImage("blank.png"))
            {
                Assert.Equal(4, image.Width);
            }

            // A missing file and a null name both give null instead of throwing.
            Assert.Null(Images.GetImage("missing.png"));
            Assert.Null(Images.GetImage(null));
        }
    }
}
