/*
 * Checks the ad timer, the round recording, the store link and a page fetch, each through the
 * host's printed output. The page test runs a local HttpListener on a free port for exactly two
 * requests, then reads from a port with no listener.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static Run;

public class ServiceTests
{
    [Fact]
    public void AnAdShowsAtTheFirstRestartAfterAHundredSecondsOfPlay()
    {
        Run run = Run.InRound();
        // After 50 s of play the restart is below the hundred-second mark, so no ad shows and the
        // saved timer holds about 50.
        string first = run.Cmd("wait 50\nclick GameMaster.RestartWithZeroPoints\nwait 0.2");
        Assert.DoesNotContain("Ads: showing", first);
        Assert.InRange(PlayerPrefs.GetFloat("TimeAfterLatestAd"), 45f, 55f);
        // 40 s more brings the total to about 90, still with no ad.
        string second = run.Cmd("click GameMaster.StartGameP1\nwait 40\nclick GameMaster.RestartWithZeroPoints\nwait 0.2");
        Assert.DoesNotContain("Ads: showing", second);
        Assert.InRange(PlayerPrefs.GetFloat("TimeAfterLatestAd"), 85f, 95f);
        // 12 s more passes 100, so the ad shows at this restart and the timer starts again near 0.
        string third = run.Cmd("click GameMaster.StartGameP1\nwait 12\nclick GameMaster.RestartWithZeroPoints\nwait 0.2\nshow");
        Assert.Contains("Ads: showing an ad", third);
        Assert.Contains("MenuScreen", third);
        Assert.InRange(PlayerPrefs.GetFloat("TimeAfterLatestAd"), 0f, 1f);
    }

    [Fact]
    public void EachRoundIsRecordedAndItsReplayAndFeedCanBeShown()
    {
        Run run = Run.AtMenu();
        // Recording starts with the round.
        Assert.Contains("Everyplay: recording", run.Cmd("click GameMaster.StartGameP1\nwait 1.5"));
        Assert.True(Everyplay.IsRecording());
        // Losing the round stores the winner line as metadata and shows the replay button. The two
        // clicks then play the last recording and open the feed.
        string end = run.Cmd("enter P1Torso Lava\nwait 0.5\nshow\nclick GameMaster.EveryplayStartReplay\nclick GameMaster.OpenEveryplayLink");
        Assert.Matches("Everyplay: metadata WinnerName = .* WINS!", end);
        Assert.Contains("ReplayButton", end);
        Assert.Contains("Everyplay: playing the last recording", end);
        Assert.Contains("Everyplay: showing /feed/game", end);
    }

    [Fact]
    public void MoreGamesOpensTheStorePage()
    {
        // The link button prints the store address it opens.
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer?id=Sample+Studio", Run.AtMenu().Cmd("click GameMaster.MoreGamesByMeOpenLink"));
    }

    static int FreePort()
    {
        // Binding port 0 makes the OS pick a free port. It is read back and released so the caller
        // can bind it.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    [Fact]
    public void APageReadsAsItsFirstEightyCharactersOrEmpty()
    {
        Run run = Run.AtMenu();
        int port = FreePort();
        HttpListener server = new HttpListener();
        server.Prefixes.Add("http://localhost:" + port + "/");
        server.Start();
        // The body is 100 characters, ten copies of the digits.
        string page = string.Concat(System.Linq.Enumerable.Repeat("0123456789", 10));
        Task serving = Task.Run(() =>
        {
            // Serves exactly two requests: 200 for /page and 404 for anything else, each with the
            // same body.
            for (int i = 0; i < 2; i++)
            {
                HttpListenerContext c = server.GetContext();
                c.Response.StatusCode = c.Request.Url.AbsolutePath == "/page" ? 200 : 404;
                byte[] body = Encoding.ASCII.GetBytes(page);
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        });
        string url = "http://localhost:" + port;
        string read = run.Cmd("click AdsByUnity.GetHtmlFromUrl " + url + "/page\nclick AdsByUnity.GetHtmlFromUrl " + url + "/missing");
        // Waits at most 5 s for the serving task before stopping the listener.
        serving.Wait(5000);
        server.Stop();
        // A fresh free port has no listener, so this connection fails.
        string closed = run.Cmd("click AdsByUnity.GetHtmlFromUrl http://localhost:" + FreePort() + "/");
        // A 200 page reads as its first 80 characters, while the 404 body and the failed
        // connection both read as empty.
        Assert.Equal("AdsByUnity.GetHtmlFromUrl returned: " + page.Substring(0, 80) + Environment.NewLine
            + "AdsByUnity.GetHtmlFromUrl returned: " + Environment.NewLine, read);
        Assert.Equal("AdsByUnity.GetHtmlFromUrl returned: " + Environment.NewLine, closed);
    }
}
