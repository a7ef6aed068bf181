// Stand-in for the ERP web service that lorvotra's Form1 calls (LoginService and
// SendInventoryData under webapiurl), since the real server can't be had here. It holds only
// what Form1 calls: accounts, each user's current token, and the items sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Web;

namespace ErpWebApiStub
{
    public class ErpWebApi
    {
        public const string Prefix = "http://localhost:10080/WebApi/Api/YYWebService/";

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> passwords = new Dictionary<string, string> { { "test", "test" } };
        /// <summary>Each user's current token.</summary>
        public readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();
        private int lastNumber;

        /// <summary>The items sent, each with the code it was given.</summary>
        public readonly List<Inventory> Items = new List<Inventory>();

        public ErpWebApi(string prefix)
        {
            listener.Prefixes.Add(prefix);
        }

        static void Main()
        {
            new ErpWebApi(Prefix).Start();
            Console.WriteLine("ERP web service stand-in listening on " + Prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                Reply reply = Answer(context.Request.Url.AbsolutePath, body);
                byte[] bytes = Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(ToJson(reply))));
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private Reply Answer(string path, string body)
        {
            string service = path.Substring(path.LastIndexOf('/') + 1);
            string json;
            try
            {
                // The message field is URL-encoded Base64 of UTF-8 JSON; ParseQueryString undoes the URL encoding.
                string message = HttpUtility.ParseQueryString(body, Encoding.UTF8)["message"];
                json = Encoding.UTF8.GetString(Convert.FromBase64String(message));
            }
            catch (Exception)
            {
                return new Reply(false, "消息无效");
            }
            if (service == "LoginService")
            {
                LoginRequest login = FromJson<LoginRequest>(json);
                string password;
                if (login == null || login.UserName == null || !passwords.TryGetValue(login.UserName, out password) || password != login.Password)
                {
                    return new Reply(false, "用户名或密码错误");
                }
                string token = Guid.NewGuid().ToString("N");
                Tokens[login.UserName] = token;
                return new Reply(true, ToJson(new TokenReply { Token = token }));
            }
            if (service == "SendInventoryData")
            {
                InventoryRequest send = FromJson<InventoryRequest>(json);
                string token;
                if (send == null || send.UserName == null || !Tokens.TryGetValue(send.UserName, out token) || token != send.Token)
                {
                    return new Reply(false, "TOKEN无效");
                }
                if (send.Inventory == null)
                {
                    return new Reply(false, "商品数据无效");
                }
                send.Inventory.cInvCode = send.Inventory.cInvCCode + (++lastNumber).ToString("D4");
                Items.Add(send.Inventory);
                return new Reply(true, ToJson(new CodeReply { cInvCode = send.Inventory.cInvCode }));
            }
            return new Reply(false, "未知的服务:" + service);
        }

        private static string ToJson<T>(T value)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(T)).WriteObject(ms, value);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        private static T FromJson<T>(string json) where T : class
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                {
                    return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(ms);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    [DataContract]
    public class Reply
    {
        public Reply(bool result, string content)
        {
            Result = result;
            Content = content;
        }
        [DataMember(Order = 0)] public bool Result;
        [DataMember(Order = 1)] public string Content;
    }

    [DataContract]
    public class LoginRequest
    {
        [DataMember] public string UserName;
        [DataMember] public string Password;
    }

    [DataContract]
    public class TokenReply
    {
        [DataMember] public string Token;
    }

    [DataContract]
    public class InventoryRequest
    {
        [DataMember] public string UserName;
        [DataMember] public string Token;
        [DataMember] public Inventory Inventory;
    }

    /// <summary>An item as sent; the members the stand-in does not read are kept in ExtensionData.</summary>
    [DataContract]
    public class Inventory : IExtensibleDataObject
    {
        [DataMember] public string cInvName;
        [DataMember] public string cInvCCode;
        [DataMember] public string cInvCode;
        public ExtensionDataObject ExtensionData { get; set; }
    }

    [DataContract]
    public class CodeReply
    {
        [DataMember] public string cInvCode;
    }
}
