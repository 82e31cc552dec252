// Stand-in for the game's server: HTTP front (login, sync, unregister) over HttpListener. Requests come as
// the form field Data holding LanneRo JSON; replies are LanneRo JSON with a Content-Length. The rules are
// the project's own shared actions (ProjectN.GameAction) run on the stored user states.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using LanneRo.Convert;
using ProjectN;
using ProjectN.GameAction;
using ProjectN.GameAction.Result;
using ProjectN.Packet;
using ProjectN.Packet.Request;
using ProjectN.Packet.Response;
using ProjectN.SessionContext;
using ProjectN.State;
using ProjectN.State.SubState;

namespace GameServer
{
    public class Server
    {
        public const string DefaultPrefix = "http://localhost:48677/p1/Request.ashx/";

        readonly string prefix;
        readonly HttpListener listener = new HttpListener();
        readonly AccountStore store;
        readonly string noticeDir;
        Thread thread;

        public Server(string prefix = DefaultPrefix, string dataDir = null)
        {
            this.prefix = prefix;
            this.store = new AccountStore(dataDir ?? Path.Combine(AppContext.BaseDirectory, "Resources", "GameData"));
            this.noticeDir = Path.Combine(AppContext.BaseDirectory, "Resources", "Notice");
        }

        /// <summary>The notice images (blank placeholders) that a login lists; they are served under notice/.</summary>
        List<string> NoticeUrls()
        {
            if (!Directory.Exists(noticeDir))
                return new List<string>();
            return Directory.GetFiles(noticeDir).OrderBy(f => f).Select(f => prefix + "notice/" + Path.GetFileName(f)).ToList();
        }

        public void Start()
        {
            Domain.Init(new ServerMessageBroker(store));
            listener.Prefixes.Add(prefix);
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Handle(context);
            }
        }

        void Handle(HttpListenerContext context)
        {
            string name = context.Request.Url.AbsolutePath.TrimEnd('/');
            name = name.Substring(name.LastIndexOf('/') + 1);
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            if (context.Request.Url.AbsolutePath.Contains("/notice/"))
            {
                string file = Path.Combine(noticeDir, Path.GetFileName(name));
                Reply(context, File.Exists(file) ? 200 : 404, "image/png", File.Exists(file) ? File.ReadAllBytes(file) : new byte[0]);
                return;
            }

            string data = null;
            foreach (var part in body.Split('&'))
            {
                if (part.StartsWith("Data="))
                    data = WebUtility.UrlDecode(part.Substring(5));
            }

            int status = 200;
            string reply;
            try
            {
                lock (store)
                {
                    switch (name)
                    {
                        case "login":
                            var login = store.Login(JsonConverter.ToObject<LoginRequest>(data));
                            login.NoticeURLs = NoticeUrls();
                            reply = JsonConverter.ToJSON(login);
                            break;
                        case "sync": reply = JsonConverter.ToJSON(store.Sync(JsonConverter.ToObject<SyncRequest>(data))); break;
                        case "unregister": reply = JsonConverter.ToJSON(store.Unregister(JsonConverter.ToObject<UnregisterRequest>(data))); break;
                        default: status = 404; reply = "{}"; break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + name + " failed: " + e);
                status = 500;
                reply = "{}";
            }

            Reply(context, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(reply));
        }

        static void Reply(HttpListenerContext context, int status, string contentType, byte[] bytes)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }
    }
}
