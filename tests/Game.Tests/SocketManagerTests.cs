/*
 * Runs SocketManager sends over real loopback TCP. Each test resets the engine and starts a
 * GameServer on an OS-chosen port, serving per-code JSON files from its own temp folder; Dispose
 * tears these down. Requests built by ToServer are queued with Send and finish only while
 * StepUntil pumps Engine.Step. The timeout test swaps the server for a bare TcpListener that reads
 * one line and then stays silent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MiniJson;
using UnityEngine;
using Xunit;

// SocketManager against the server stand-in run in-process on a free port, with replies from a
// data folder the test writes.
public class SocketManagerTests : IDisposable
{
    readonly string dataDir_;
    readonly GameServer server_;

    public SocketManagerTests()
    {
        // Engine state is reset here and again in Dispose, so no test sees what an earlier one
        // left, whatever the order.
        Engine.Reset();
        dataDir_ = Path.Combine(Path.GetTempPath(), "socket-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataDir_);
        // Port 0 lets the OS pick a free port, which the tests read back from server_.Port.
        server_ = new GameServer(0, dataDir_);
        server_.Start();
    }

    public void Dispose()
    {
        Engine.Reset();
        // The server stops before its data folder is deleted.
        server_.Stop();
        Directory.Delete(dataDir_, true);
    }

    // Steps frames, as the host does, until done or the deadline (real seconds) passes.
    static void StepUntil(Func<bool> done, double seconds)
    {
        DateTime deadline = DateTime.UtcNow.AddSeconds(seconds);
        // If done is already true, nothing is stepped. Past the deadline it just returns, and the
        // assertions report the failure.
        while (!done() && DateTime.UtcNow < deadline)
        {
            // Each pass advances engine time by 0.05 s and sleeps 10 ms of real time, so socket
            // replies can arrive between steps.
            Engine.Step(0.05f);
            Thread.Sleep(10);
        }
    }

    SocketNetCommand ToServer(short code, SystemDelegate.NetDelegate ok, SystemDelegate.NetDelegate fail)
    {
        SocketNetCommand command = new SocketNetCommand(code, ok, fail);
        command.SetHost("127.0.0.1");
        command.SetPort(server_.Port);
        command.UnAddGID();
        return command;
    }

    // Two requests of one code: answered in the order sent, each by the next item of the data
    // file, and the success callback gets the file's fields.
    [Fact]
    public void RepliesReachTheSuccessCallbackInOrder()
    {
        // The file holds an array, and the two requests take items 0 and 1 in turn.
        File.WriteAllText(Path.Combine(dataDir_, "20001.json"), "[{\"tc\":1400000000,\"n\":1},{\"n\":2}]");
        List<JsonValue> replies = new List<JsonValue>();
        int failures = 0;
        SocketManager.GetInstance().Send(ToServer(20001, json => replies.Add(json), json => ++failures));
        SocketManager.GetInstance().Send(ToServer(20001, json => replies.Add(json), json => ++failures));

        // It waits on the sum, so a failure ends the wait instead of using up the 5 s.
        StepUntil(() => replies.Count + failures == 2, 5);

        Assert.Equal(0, failures);
        Assert.Equal(2, replies.Count);
        Assert.Equal(1400000000L, replies[0].Get("tc").GetLong());
        Assert.Equal(1, replies[0].Get("n").GetInt());
        Assert.Equal(2, replies[1].Get("n").GetInt());
        // The second item has no code field, yet the reply carries 20001, so replies hold more
        // than the file's fields.
        Assert.Equal(20001, replies[1].Get("code").GetInt());
    }

    [Fact]
    public void AnErrorStatusReachesTheFailCallback()
    {
        // This reply is a single object, not an array; because it reaches fail, a nonzero sc
        // counts as an error.
        File.WriteAllText(Path.Combine(dataDir_, "23304.json"), "{\"sc\":3003}");
        JsonValue ok = null;
        JsonValue fail = null;
        SocketNetCommand command = ToServer(23304, json => ok = json, json => fail = json);
        command.SetDoGlobalHandle(false);
        SocketManager.GetInstance().Send(command);

        StepUntil(() => ok != null || fail != null, 5);

        Assert.Null(ok);
        Assert.Equal(3003, NetUtility.GetStatusCode(fail));
    }

    // A server that takes the request and never answers: after LIMIT_TIMEOUT seconds the fail
    // callback gets the network error. The request it took is one signed JSON line.
    [Fact]
    public void NoReplyInTimeReachesTheFailCallback()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        string received = null;
        Thread silent = new Thread(() =>
        {
            try
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    // ReadLine takes the request up to its newline. The sleep then holds the
                    // connection open past LIMIT_TIMEOUT.
                    received = new StreamReader(client.GetStream()).ReadLine();
                    Thread.Sleep((SystemConstant.LIMIT_TIMEOUT + 3) * 1000);
                }
            }
            catch (Exception)
            {
            }
        });
        // As a background thread, it cannot keep the test process alive. The empty catch absorbs
        // errors once the listener stops.
        silent.IsBackground = true;
        silent.Start();

        // This user id comes back as gpId in the request the listener reads.
        PlayerInfo.GetInstance().SetUserId("10001");
        JsonValue ok = null;
        JsonValue fail = null;
        SocketNetCommand command = new SocketNetCommand(21202, json => ok = json, json => fail = json);
        command.SetHost("127.0.0.1");
        command.SetPort(((IPEndPoint)listener.LocalEndpoint).Port);
        command.AddField("storeId", 3);
        command.UseSign();
        command.SetDoGlobalHandle(false);
        DateTime sent = DateTime.UtcNow;
        SocketManager.GetInstance().Send(command);

        // The 5 s margin lets the timeout fire before StepUntil gives up.
        StepUntil(() => ok != null || fail != null, SystemConstant.LIMIT_TIMEOUT + 5);
        listener.Stop();

        Assert.Null(ok);
        Assert.NotNull(fail);
        Assert.Equal(SocketManager.NET_ERROR_STATUS, NetUtility.GetStatusCode(fail));
        Assert.True((DateTime.UtcNow - sent).TotalSeconds >= SystemConstant.LIMIT_TIMEOUT - 0.5);

        JsonValue request = JsonUtility.ToObject(received);
        Assert.Equal(21202, request.Get("code").GetInt());
        Assert.Equal(3, request.Get("storeId").GetInt());
        Assert.Equal("10001", request.Get("gpId").GetString());
        Assert.False(request.Get("mac").IsNull());
        string sign = request.Get("sign").GetString();
        // The sign is checked against the MD5 of the request JSON without sign, plus CRYPT_SIGN.
        // This relies on ToString giving the same field order the sender used.
        request.Remove("sign");
        Assert.Equal(Md5Sum.Encode(JsonUtility.ToString(request) + SystemConstant.CRYPT_SIGN), sign);
    }
}
