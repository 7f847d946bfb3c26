// Stand-in for the licensing center, a licence server this project can't have. It answers the
// SOAP 1.1 LicenseOperator call on the address given on its command line and always refuses:
// it never returns a licence, a key or a mapping.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using PatchPackage;
using RENLANEX.License.LicensingService.Models;

namespace LicenseCenter
{
    internal static class Program
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Tempuri = "http://tempuri.org/";

        /// <summary>
        /// LicenseCenter.exe ADDRESS, for example http://127.0.0.1:8731/
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: LicenseCenter.exe http://127.0.0.1:PORT/");
                return 1;
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args[0].EndsWith("/") ? args[0] : args[0] + "/");
            listener.Start();
            Console.WriteLine("licensing center stand-in listening on {0}", args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(LicenseOperator));
            string text = XDocument.Load(context.Request.InputStream).Descendants(Tempuri + "text").Single().Value;
            LicenseOperator request = (LicenseOperator)serializer.Deserialize(new StringReader(text));
            Console.WriteLine(request.Operate);

            LicenseOperator answer = new LicenseOperator();
            answer.Product = request.Product;
            answer.Operate = request.Operate;
            answer.Status = ServiceStatus.Refused;
            answer.Description = "授权中心拒绝了此请求（授权中心替身）";
            StringWriter result = new StringWriter();
            serializer.Serialize(result, answer);

            XDocument response = new XDocument(new XElement(Soap + "Envelope",
                new XElement(Soap + "Body",
                    new XElement(Tempuri + "LicenseOperatorResponse",
                        new XElement(Tempuri + "LicenseOperatorResult", result.ToString())))));
            byte[] content = Encoding.UTF8.GetBytes(response.ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
            context.Response.Close();
        }
    }
}
