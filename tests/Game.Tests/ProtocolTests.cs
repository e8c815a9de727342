/*
 * Runs the client's EntityServer against TCP listeners in this process and checks the bytes that
 * cross the socket. Each Loopback serves a fixed number of connections on a background thread. It
 * records each raw request payload and builds each reply with a test-supplied function that works
 * on plain JSON text. Connect points the client at a port through the process-wide LOM_SERVER
 * variable, so the listener has to exist before the server is built. The last test instead runs
 * AssetBundleLoader's enumerator to the end against a temporary LOM_ASSETS folder, then clears the
 * variable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;

// 通訊協定的用戶端：EntityServer → DataConnector → 本機迴路上的接聽端。
// LOM_SERVER / LOM_ASSETS 是整個行程共用的設定，所以用到它們的測試放在同一個集合裡依序執行。
[Collection("LOM_SERVER")]
public class ProtocolTests
{
    // 迴路接聽端：每個連線讀一個封包、回一個封包，格式與 DataConnector 相同，並記下線上收到的位元組
    class Loopback : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system choose a free loopback port; Port reads the chosen one
        /// back once Start has run.
        /// </summary>
        readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Holds raw payloads in arrival order, still encrypted; the listener thread appends to it
        /// under a lock.
        /// </summary>
        public readonly List<byte[]> m_wire = new List<byte[]>();

        /// <summary>
        /// connections is how many requests the thread serves before it ends; answer maps the
        /// decrypted request JSON to the reply JSON.
        /// </summary>
        public Loopback(int connections, Func<string, string> answer)
        {
            m_listener.Start();
            // Connections are served one after another on a background thread, so a thread still
            // blocked in AcceptTcpClient does not keep the test process alive.
            Thread thread = new Thread(() =>
            {
                for (int i = 0; i < connections; ++i)
                {
                    using (TcpClient client = m_listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        byte[] header = Read(stream, 4);
                        // Every frame starts with a four-byte big-endian length; for example,
                        // header bytes 00 00 01 02 give (1 << 8) | 2 = 258 payload bytes.
                        byte[] payload = Read(stream, (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3]);
                        lock (m_wire) m_wire.Add(payload);
                        // The answer function sees decrypted JSON, and its result is encrypted the
                        // same way before sending. Tests work on text while the wire carries
                        // encrypted bytes.
                        byte[] reply = DataPackage.Encrypt(answer(DataPackage.DeCrypt(payload)));
                        // The reply is framed with the same big-endian length prefix the request
                        // was read with.
                        stream.Write(new byte[] { (byte)(reply.Length >> 24), (byte)(reply.Length >> 16), (byte)(reply.Length >> 8), (byte)reply.Length }, 0, 4);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }) { IsBackground = true };
            thread.Start();
        }

        public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

        static byte[] Read(NetworkStream stream, int count)
        {
            byte[] buffer = new byte[count];
            // Stream.Read may return fewer bytes than asked for, so the loop keeps reading until
            // count bytes have arrived.
            for (int read = 0; read < count; )
                read += stream.Read(buffer, read, count - read);
            return buffer;
        }

        public void Dispose() { m_listener.Stop(); }
    }

    /// <summary>
    /// LOM_SERVER has to be set before the factory call, because that setting routes this client to
    /// the given port.
    /// </summary>
    static BasicServer Connect(int port)
    {
        Environment.SetEnvironmentVariable("LOM_SERVER", "127.0.0.1:" + port);
        BasicServer server = ServerFactory.GetSingleNewServer(ServerWorkingType.EntityServer);
        server.Initialize(false);
        return server;
    }

    // 維護訊息的請求：線上是 RC2 加密的封包，回覆解開後交回畫面
    [Fact]
    public void RequestTravelsEncryptedAndComesBackDecoded()
    {
        // The reply echoes the request's type and carries the text in ChangeNickName's nickname
        // field. The test expects RequestServerRestString to return that field.
        using (Loopback loopback = new Loopback(1, json =>
        {
            RequestRestString request = JsonConvert.DeserializeObject<RequestRestString>(json);
            return JsonConvert.SerializeObject(new ChangeNickName() { type = request.type, nickname = "維護到下午三點" });
        }))
        {
            BasicServer server = Connect(loopback.Port);
            Assert.Equal("維護到下午三點", server.RequestServerRestString(Settings.Language.zhTW));
            Assert.Equal(ServerReturnType.SRT_OK, server.m_lastReqestMessage);

            byte[] wire = loopback.m_wire[0];
            // A plain JSON request would begin with '{', so a different first byte shows the
            // payload was encrypted; decrypting it must still give the expected package type.
            Assert.NotEqual((byte)'{', wire[0]);
            Assert.Equal(PackageType.RequestServerRestString, JsonConvert.DeserializeObject<BasePackage>(DataPackage.DeCrypt(wire)).type);
        }
    }

    // 被拒絕的抽卡：回覆的資料版號與用戶端不同 → 版本錯誤 (畫面會重啟更新)；版號相同 → 只是失敗
    [Fact]
    public void RefusalWithAnotherDataVersionIsAVersionError()
    {
        // Only the listener thread touches call, and it handles connections one at a time, so the
        // counter sees 1 and then 2.
        int call = 0;
        using (Loopback loopback = new Loopback(2, json =>
        {
            BasePackage request = JsonConvert.DeserializeObject<BasePackage>(json);
            // If the client sends version 7, the first reply says 8, a mismatch that gives
            // SRT_VersionError. The second reply says 7, a match that gives only SRT_Failed.
            // Neither reply carries cards, so both draws return null.
            int version = ++call == 1 ? request.version + 1 : request.version;
            return JsonConvert.SerializeObject(new ReturnDrawCard() { type = request.type, version = version });
        }))
        {
            BasicServer server = Connect(loopback.Port);
            Assert.Null(server.DrawCard(Guid.NewGuid(), BagType.BT_P5));
            Assert.Equal(ServerReturnType.SRT_VersionError, server.m_lastReqestMessage);
            Assert.Null(server.DrawCard(Guid.NewGuid(), BagType.BT_P5));
            Assert.Equal(ServerReturnType.SRT_Failed, server.m_lastReqestMessage);
        }
    }

    // 沒有伺服器的埠：登入得到逾時，Sprite_Init 以 SRT_TimeOut 判讀
    [Fact]
    public void DeadPortTimesOut()
    {
        // Binding port 0 and stopping right away gives a port number on which nothing is
        // listening.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        BasicServer server = Connect(port);
        Assert.Null(server.RequestOldPlayerData(Guid.NewGuid(), true));
        Assert.Equal(ServerReturnType.SRT_TimeOut, server.m_lastReqestMessage);
    }

    // LOM_ASSETS 指向本機資料夾時，資源包從那裡載入 (這裡是測試寫入的空白資源包)
    [Fact]
    public void AssetBundleLoadsFromLomAssets()
    {
        string root = Path.Combine(Path.GetTempPath(), "lom-assets-" + Guid.NewGuid().ToString("N"));
        // The path is joined by plain concatenation, so any separator has to come from
        // Settings.ASSET_BUNDLE_DIR.
        string dir = root + Settings.ASSET_BUNDLE_DIR;
        Directory.CreateDirectory(dir);
        // Sixteen zero bytes are enough for a file to exist under the bundle's name.
        File.WriteAllBytes(Path.Combine(dir, "cards.ld"), new byte[16]);
        Environment.SetEnvironmentVariable("LOM_ASSETS", root);
        try
        {
            AssetBundle loaded = null;
            string error = null;
            IEnumerator loading = AssetBundleLoader.LoadAssetBundle("cards.ld", 1, (bundle, e) => { loaded = bundle; error = e; });
            // The loader is a coroutine. Calling MoveNext until it returns false runs it
            // synchronously to the end, and by then the callback has stored the bundle and error.
            while (loading.MoveNext()) { }

            Assert.NotNull(loaded);
            Assert.Equal("cards.ld", loaded.name);
        }
        finally
        {
            // The variable is cleared in finally, so later tests in the process do not look for
            // bundles in the deleted folder.
            Environment.SetEnvironmentVariable("LOM_ASSETS", null);
            Directory.Delete(root, true);
        }
    }
}
