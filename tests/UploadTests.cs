/*
 * Each test opens an editor with one blue stroke from (10, 10) to (60, 10), clicks an upload item,
 * waits for the tray balloon, then reads the link from the clipboard. All public static
 * AppSettings fields are saved before each test and restored after it, so setting changes don't
 * leak. The clipboard starts as none so that a failed upload shows.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using ScreenSnapr;
using Xunit;

namespace Tests
{
	public class UploadTests : IDisposable
	{
		frmHUB hub = App.Do(() => App.Main.CaptureScreen());
		FieldInfo[] fields = typeof(AppSettings).GetFields();
		object[] settings;

		public UploadTests()
		{
			settings = fields.Select(f => f.GetValue(null)).ToArray();
			// Replaced rather than edited, so this stroke is blue and 5 wide whatever earlier
			// tests left.
			frmHUB.currentPen = new Pen(Color.Blue, 5);
			App.Drag(hub.panelFill, 10, 10, 60, 10);
			App.Do(() => { App.Main.icon.BalloonTipText = ""; System.Windows.Forms.Clipboard.SetText("none"); });
		}

		public void Dispose()
		{
			App.Do(() => hub.Close());
			for (int i = 0; i < fields.Length; i++)
				fields[i].SetValue(null, settings[i]);
		}

		string Upload(string item, string balloon)
		{
			App.Click(hub, item);
			App.Until(() => App.Do(() => App.Main.icon.BalloonTipText) == balloon);
			return App.Do(() => System.Windows.Forms.Clipboard.GetText());
		}

		static void AssertIsTheDrawnCapture(string link)
		{
			// (35, 10) lies on the stroke, so blue there shows the uploaded image includes the
			// drawing.
			Image image = Image.FromStream(new MemoryStream(new WebClient().DownloadData(link)));
			Assert.Equal(Color.Blue.ToArgb(), App.Pixel(image, 35, 10));
		}

		static int Uploads()
		{
			// Reads the uploads counter from the service's root JSON.
			return int.Parse(Regex.Match(new WebClient().DownloadString(AppSettings.ServiceURL), "\"uploads\": \"(\\d+)").Groups[1].Value);
		}

		[Fact]
		public void UploadPutsTheLinkOnTheClipboardAndCountsIt()
		{
			int uploads = Uploads();
			string link = Upload("Upload", "Your image has been uploaded and is ready to be shared!");
			Assert.Matches(@"^http://localhost:8765/\d{10}-[a-z0-9]{8}\.png$", link);
			AssertIsTheDrawnCapture(link);
			// The counter is polled rather than checked once.
			App.Until(() => Uploads() == uploads + 1);
		}

		[Fact]
		public void NameTakesThePrefixAndLengthSet()
		{
			AppSettings.PrefixType = 2;
			AppSettings.FTPPrefix = "shot";
			AppSettings.HashLength = 4;
			Assert.Matches(@"/shot-[a-z0-9]{4}\.png$", Upload("Upload", "Your image has been uploaded and is ready to be shared!"));
		}

		[Fact]
		public void ShorteningGivesALinkThatOpensTheImage()
		{
			AppSettings.ShrinkURL = true;
			string link = Upload("Upload", "Your image has been uploaded and is ready to be shared!");
			Assert.Matches(@"^http://localhost:8765/s/\d+$", link);
			AssertIsTheDrawnCapture(link);
		}

		[Fact]
		public void RefusedShorteningKeepsTheLongLink()
		{
			AppSettings.ShrinkURL = true;
			AppSettings.FTPOut = "images";
			// With FTPOut set to images, the link starts images/ and is not shortened even with
			// ShrinkURL on.
			Assert.Matches(@"^images/\d+-\w+\.png$", Upload("Upload", "Your image has been uploaded and is ready to be shared!"));
		}

		[Fact]
		public void FailedUploadIsReportedAndUploadsNothing()
		{
			string[] files = Directory.GetFiles(Environment.GetEnvironmentVariable("FTP_DIR"));
			AppSettings.FTPPort = 1;
			// Port 1 refuses the connection, and a host name with spaces is not a valid URI; both
			// leave the clipboard as none and FTP_DIR unchanged.
			Assert.Equal("none", Upload("Upload", "Upload failed: Unable to connect to the remote server"));
			AppSettings.FTPServer = "no such host";
			Assert.Equal("none", Upload("Upload", "Upload failed: Invalid URI: The hostname could not be parsed."));
			Assert.Equal(files, Directory.GetFiles(Environment.GetEnvironmentVariable("FTP_DIR")));
		}

		[Fact]
		public void EmailHandsTheLinkToTheMailClient()
		{
			File.Delete("/tmp/xdg-open.log");
			string link = Upload("E-mail", "Your link is ready to be emailed!");
			// Expects the mail client opener to log one mailto line with the link as the body.
			App.Until(() => File.Exists("/tmp/xdg-open.log") && File.ReadAllText("/tmp/xdg-open.log") == "mailto:?body=" + link + "\n");
		}
	}
}
