using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The reports that the game sends: its machine's specs once, and bug reports. Its addresses are fixed
// in its code; GAME_WEB_SERVER points them at a server on this machine that keeps what it receives.
public class ReportTests : IDisposable
{
	readonly HttpListener server = new HttpListener();
	readonly List<string> received = new List<string>();

	public ReportTests()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		server.Prefixes.Add(address);
		server.Start();
		Environment.SetEnvironmentVariable("GAME_WEB_SERVER", address);
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		try
		{
			while (true)
			{
				HttpListenerContext context = server.GetContext();
				using (StreamReader reader = new StreamReader(context.Request.InputStream))
				{
					string body = context.Request.Url.AbsolutePath + "\n" + reader.ReadToEnd();
					lock (received)
					{
						received.Add(body);
					}
				}
				context.Response.StatusCode = 200;
				context.Response.Close();
			}
		}
		catch (HttpListenerException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
	}

	public void Dispose()
	{
		TestGame.Quit();
		Environment.SetEnvironmentVariable("GAME_WEB_SERVER", null);
		server.Close();
	}

	int read;

	// Frames until the server has received the next report (the requests run in the background);
	// null if none comes within the given frames.
	string Next(int frames = 100)
	{
		for (int i = 0; i < frames; i++)
		{
			lock (received)
			{
				if (received.Count > read)
				{
					return received[read++];
				}
			}
			Engine.RunFrame();
			Thread.Sleep(10);
		}
		return null;
	}

	// The first start sends the machine's specs, and once they have arrived no later start sends them.
	[Fact]
	public void SpecsAreSentOnceTheyHaveArrived()
	{
		using (new GameDataScope())
		{
			TestGame.Start("1234");
			string report = Next();
			Assert.StartsWith("/depraved/specreport\n", report);
			Assert.Contains("processor=" + WebUtility.UrlEncode(SystemInfo.processorType), report);
			Assert.Contains("graphics=", report);
			Assert.Null(Next(20));
			Assert.Equal(1, PlayerPrefs.GetInt("specreport", 0));
			TestGame.Quit();

			TestGame.NewGame("1234");
			Assert.Null(Next(20));
		}
	}

	// The report window's send button: the game is saved and the save sent with the title, address
	// and text typed in; the window is cleared and the game plays on once the report has gone.
	// An error that the game logs is reported by itself.
	[Fact]
	public void ABugReportIsSentWithTheSaveAndAnErrorReportsItself()
	{
		TestGame.Start("1234");
		BugReporter reporter = UnityEngine.Object.FindObjectOfType<BugReporter>();
		reporter.OpenReportFromIngame();
		Assert.True(reporter.reporterUIRoot.activeSelf);
		reporter.titleInput.value = "Wagon stuck";
		reporter.emailInput.value = "player@localhost";
		reporter.reportInput.value = "The wagon does not move.";
		reporter.SendReport();
		Assert.False(reporter.reporterUIRoot.activeSelf);
		Assert.Equal(string.Empty, reporter.reportInput.value);
		string report = Next();
		while (report.StartsWith("/depraved/specreport"))
		{
			report = Next();
		}
		Assert.StartsWith("/depraved/bugreport\n", report);
		Assert.Contains("Wagon stuck", report);
		Assert.Contains("player@localhost", report);
		Assert.Contains("The wagon does not move.", report);
		Assert.Contains("name=saveGame", report);
		Assert.Contains("BugReport.sav", report);
		Assert.Null(Next(20));
		Assert.Equal(1f, Time.timeScale);

		Debug.LogError("Hall has no door");
		report = Next();
		Assert.Contains("Autotrack", report);
		Assert.Contains(WebUtility.UrlEncode("Hall has no door"), report);
		Assert.DoesNotContain("name=saveGame", report);
	}
}
