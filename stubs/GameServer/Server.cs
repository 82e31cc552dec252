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
        Thread thread;

        public Server(string prefix = DefaultPrefix, string dataDir = null)
        {
            this.prefix = prefix;
            this.store = new AccountStore(dataDir ?? Path.Combine(AppContext.BaseDirectory, "Resources", "GameData"));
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
                        case "login": reply = JsonConverter.ToJSON(store.Login(JsonConverter.ToObject<LoginRequest>(data))); break;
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

            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }
    }
}
