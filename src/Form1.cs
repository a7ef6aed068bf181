/*
 * Drives a small WinForms client for a web API. The login button posts credentials and keeps the
 * returned token in a field; the send button posts an inventory record carrying that token, so
 * login must succeed first. Both handlers share one path: JSON text is Base64-encoded as UTF-8,
 * URL-encoded, posted as the message form field, and the reply body is Base64-decoded and read
 * into ResultInfo. When Result is true, Content holds a second JSON string that is parsed again.
 * Otherwise Content is shown as the error text.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Web;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
namespace lorvotra
{

    public partial class Form1 : Form
    {
        //修改为自己的URL
        private string webapiurl = "http://localhost:10080/WebApi/Api/YYWebService/";
        /// <summary>
        /// Empty until a successful login stores the server's token; the send handler refuses to
        /// post while it is null or empty.
        /// </summary>
        private string token = "";
        public Form1()
        {
            InitializeComponent();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            string message = "{\"UserName\":\"test\", \"Password\":\"test\"}";
            message = Base64Encode(Encoding.UTF8, message);
            // URL encoding is needed because Base64 output can contain '+', '/' and '=', which a
            // form body would misread; for example bytes FB FF encode to "+/8=" and then to
            // "%2b%2f8%3d".
            message = UrlEncode(Encoding.UTF8, message);
            // The v and sign fields are fixed and go with every call; only the message value and
            // the endpoint name differ between the two handlers.
            string param = "v=1.0&sign=erp&message=" + message;
            // A failed request returns null, which Base64Decode passes on as null and JsonToObject
            // turns into a null ResultInfo, so it reaches the invalid-data branch below.
            string result = GetContentFromUrl(webapiurl + "LoginService", param);
            result = Base64Decode(Encoding.UTF8, result);
            ResultInfo resultobj = JsonToObject<ResultInfo>(result);
            if (resultobj == null)
            {
                MessageBox.Show("返回数据无效");
                return;
            }
            if (resultobj.Result)
            {
                // Content is a JSON string nested inside the outer JSON, so it needs its own
                // parse; the new token replaces any token kept from an earlier login.
                TokenInfo tokenobj = JsonToObject<TokenInfo>(resultobj.Content);
                token = tokenobj.Token;
                MessageBox.Show("TOKEN:" + token);
            }
            else
            {
                MessageBox.Show(resultobj.Content);
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // IsNullOrEmpty also covers a login reply whose Token key was missing, which leaves
            // the token null.
            if (string.IsNullOrEmpty(token))
            {
                MessageBox.Show("TOKEN为空");
                return;
            }
            // The current token is placed verbatim between quotes in the Token field; the
            // inventory values are fixed sample data.
            string message = "{\"UserName\":\"test\"," +
                                "\"Token\":\"" + token + "\"," +
                                "\"Inventory\":" +
                                "{\"cInvName\":\"货物名称\",\"cInvDefine1\":\"商品ID\",\"cInvDefine2\":\"商家自有编码\",\"cInvCCode\":\"13080503\",\"cInvDefine6\":\"集团材料编码\"," +
                                "\"cPackingType\":\"销售单位\",\"cLabel\":\"品牌\",\"CaiWuFLBM\":\"02\",\"cInvDefine11\":1.2,\"cInvDefine12\":2.3,\"iInvWeight\":3.4,\"Sousuo\":\"搜索词\",\"cBarCode\":\"UPC\"," +
                                "\"cInvDefine7\":\"京东编码\",\"cEnterNo\":\"海关编码\",\"cEnterprise\":\"供货商名称\",\"cVenCode\":\"供货商编码\",\"cInvDefine8\":\"合同编号\",\"cInvDefine9\":\"招标编号\",\"jiesuanFS\":1,\"jiesuanZQ\":0," +
                                "\"ShuXingJiHe\":[" +
                                        "{\"shuxingid\":1,\"shuxingmingcheng\":\"A\",\"shuxingzhi\":\"a\"}," +
                                        "{\"shuxingid\":2,\"shuxingmingcheng\":\"B\",\"shuxingzhi\":\"b\"}" +
                                "]" +
                                "}" +
                            "}";
            message = Base64Encode(Encoding.UTF8, message);
            message = UrlEncode(Encoding.UTF8, message);
            string param = "v=1.0&sign=erp&message=" + message;
            string result = GetContentFromUrl(webapiurl + "SendInventoryData", param);
            result = Base64Decode(Encoding.UTF8, result);
            ResultInfo resultobj = JsonToObject<ResultInfo>(result);
            if (resultobj == null)
            {
                MessageBox.Show("返回数据无效");
                return;
            }
            if (resultobj.Result)
            {
                // As with login, Content is a nested JSON string; here only cInvCode is read from
                // it.
                InventoryInfo inv = JsonToObject<InventoryInfo>(resultobj.Content);
                MessageBox.Show("cInvCode:" + inv.cInvCode);
            }
            else
            {
                MessageBox.Show(resultobj.Content);
            }
        }
        /// <summary>
        /// Every failure, including a timeout or an HTTP error status, is shown with its own
        /// message and comes back as null, which callers then report as invalid returned data.
        /// </summary>
        public static string GetContentFromUrl(string url, string param)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                webRequest.Method = "POST";
                webRequest.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
                byte[] bts = Encoding.UTF8.GetBytes(param);
                // ContentLength counts the UTF-8 bytes, not characters, and must be set before
                // GetRequestStream is called.
                webRequest.ContentLength = bts.Length;
                using (Stream requestStream = webRequest.GetRequestStream())  //获取请求流
                {
                    requestStream.Write(bts, 0, bts.Length);               //填充请求流
                }
                // 发送请求并获取相应回应数据
                using (HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse())
                using (Stream responseStream = httpResponse.GetResponseStream())
                using (StreamReader sr = new StreamReader(responseStream, Encoding.UTF8))
                {
                    // The body is read as UTF-8 text; both callers treat it as Base64.
                    return sr.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                // An HTTP error status comes with a response of its own, which must be closed too.
                (ex as WebException)?.Response?.Close();
                MessageBox.Show(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Base64加密，采用utf8编码方式加密
        /// </summary>
        /// <param name="encodeType">加密采用的编码方式</param>
        /// <param name="source">待加密的明文</param>
        /// <returns>加密后的字符串</returns>
        private string Base64Encode(Encoding encodeType, string source)
        {
            // Null and empty input pass straight through as null and empty, so a null from an
            // earlier step stays null instead of throwing here.
            if (source == null)
            {
                return null;
            }
            else if (source.Length == 0)
            {
                return "";
            }
            byte[] bytes = encodeType.GetBytes(source);
            try
            {
                return Convert.ToBase64String(bytes);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Base64解密
        /// </summary>
        /// <param name="encodeType">解密采用的编码方式，注意和加密时采用的方式一致</param>
        /// <param name="dest">待解密的密文</param>
        /// <returns>解密后的字符串</returns>
        private string Base64Decode(Encoding encodeType, string dest)
        {
            if (dest == null)
            {
                return null;
            }
            else if (dest.Length == 0)
            {
                return "";
            }
            try
            {
                // Text that is not valid Base64, such as a plain-text error page, makes
                // FromBase64String throw, and the catch turns it into null.
                byte[] bytes = Convert.FromBase64String(dest);
                return encodeType.GetString(bytes);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Url编码，用于传输敏感字符
        /// </summary>
        /// <param name="encodeType">编码格式，一般用UTF8</param>
        /// <param name="source">原始字符串</param>
        /// <returns>编码后的字符串</returns>
        private string UrlEncode(Encoding encodeType, string source)
        {
            if (source == null)
            {
                return null;
            }
            else if (source.Length == 0)
            {
                return "";
            }
            // HttpUtility.UrlEncode writes a space as '+' and reserved bytes as lowercase %xx
            // escapes of their bytes in the given encoding.
            return HttpUtility.UrlEncode(source, encodeType);
        }
        /// <summary>
        /// Deserializes UTF-8 JSON into T using T's DataContract attributes; null input, malformed
        /// JSON or a type mismatch all make the catch return default(T), which is null for the
        /// classes below.
        /// </summary>
        private T JsonToObject<T>(string jsonstring)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonstring)))
                {
                    return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(ms);
                }
            }
            catch
            {
                return default(T);
            }
        }
    }

    /// <summary>
    /// Outer reply envelope: JSON keys must match the property names Result and Content exactly,
    /// and Content stays a string even when it holds JSON.
    /// </summary>
    [DataContract]
    public class ResultInfo
    {
        private bool m_Result;
        private string m_Content;
        [DataMember(Order = 0)]
        public bool Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }
        [DataMember(Order = 1)]
        public string Content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }
    }

    /// <summary>
    /// Inner login payload read from ResultInfo.Content; only the Token key is mapped.
    /// </summary>
    [DataContract]
    public class TokenInfo
    {
        private string m_Token;
        [DataMember(Order = 0)]
        public string Token
        {
            get { return m_Token; }
            set { m_Token = value; }
        }
    }

    /// <summary>
    /// Inner payload of a successful inventory send, read from ResultInfo.Content; only the
    /// cInvCode key is mapped.
    /// </summary>
    [DataContract]
    public class InventoryInfo
    {
        private string m_cInvCode;
        [DataMember(Order = 0)]
        public string cInvCode
        {     
            set { m_cInvCode = value; }
            get { return m_cInvCode;}
        }
    }
}
