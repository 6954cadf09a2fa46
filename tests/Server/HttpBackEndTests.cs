using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using LitJson;
using UnityEngine;
using Xunit;

namespace Tests.Server
{
    // The HTTP stand-in as the game's start reads it: the jump URL over the engine's WWW (as
    // JumpURLMgr fetches it), then the PHP back end it names, as LoginMgr reads the sign-in and the
    // server list. JumpURLMgr, PHPDataCommMgr and LoginMgr are not in the build yet; once they are,
    // this belongs on them.
    [Collection("Server")]
    public class HttpBackEndTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "gs-test-" + Guid.NewGuid().ToString("N"));
        private readonly GameServer.Host.Ports ports;

        public HttpBackEndTests()
        {
            ports = GameServer.Host.Start(new GameServer.Settings { DataFolder = folder });
        }

        public void Dispose()
        {
            GameServer.Host.Stop();
            Directory.Delete(folder, true);
        }

        private static string Post(string _url, Dictionary<string, string> _form)
        {
            using (HttpClient http = new HttpClient())
            {
                return http.PostAsync(_url, new FormUrlEncodedContent(_form)).Result.Content.ReadAsStringAsync().Result;
            }
        }

        [Fact]
        public void JumpUrlLeadsToSignInAndTheServerList()
        {
            WWW www = new WWW(ports.JumpUrl + "?tickcount=" + Environment.TickCount);
            for (int i = 0; i < 1000 && !www.isDone; i++) Thread.Sleep(10);
            Assert.Null(www.error);
            // JumpURLMgr.UpdateJumpURL: "phpURL;phpIP||...||platformId".
            string[] fields = www.text.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
            string php = fields[0].Split(';')[0];
            Assert.Equal(ports.PhpUrl, php);
            Assert.Equal(30, int.Parse(fields[2]));

            // ThirdPlatformManager.PhpLoginCallBackData: state 1 and a token for AccLogin.
            JsonData signIn = JsonMapper.ToObject(Post(php + "/Login/index", new Dictionary<string, string> { { "account", "walker" }, { "password", "pw" }, { "logintype", "1" } }));
            Assert.Equal(1, (int)signIn["state"]);
            Assert.False(string.IsNullOrEmpty((string)signIn["token"]));
            JsonData refused = JsonMapper.ToObject(Post(php + "/Login/index", new Dictionary<string, string> { { "account", "walker" }, { "password", "other" } }));
            Assert.Equal(0, (int)refused["state"]);

            // LoginMgr.ParseServerList: the listed server's address is the logic server.
            JsonData list = JsonMapper.ToObject(Post(php + "/type/301", new Dictionary<string, string> { { "account", "walker" } }));
            Assert.Equal("1", list["list"][0]["id"].ToString());
            Assert.Equal(ports.Logic.ToString(), list["address"][0]["po"].ToString());
            Assert.Equal("1", list["recommend"][0].ToString());
        }
    }
}
