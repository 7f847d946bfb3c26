using System;
using System.Text;
using System.ServiceModel;
using System.Xml.Serialization;

namespace PatchPackage
{
    /// <summary>
    /// 授权信息集合
    /// </summary>
    public class LicenseInfo
    {
        private BaseInfo m_BaseInfo;
        public BaseInfo BaseInfo
        {
            get { return m_BaseInfo; }
            set { m_BaseInfo = value; }
        }

        private ProductInfo m_ProductInfo;
        public ProductInfo ProductInfo
        {
            get { return m_ProductInfo; }
            set { m_ProductInfo = value; }
        }
    }

    /// <summary>
    /// 授权基本信息
    /// </summary>
    public class BaseInfo
    {
        private string m_LicenseCode;
        public string LicenseCode
        {
            get { return m_LicenseCode; }
            set { m_LicenseCode = value; }
        }

        private string m_LicenseType;
        public string LicenseType
        {
            get { return m_LicenseType; }
            set { m_LicenseType = value; }
        }

        private string m_ProductVersion;
        public string ProductVersion
        {
            get { return m_ProductVersion; }
            set { m_ProductVersion = value; }
        }

        private string m_ProductID;
        public string ProductID
        {
            get { return m_ProductID; }
            set { m_ProductID = value; }
        }
    }
    /// <summary>
    /// 产品信息
    /// </summary>
    public class ProductInfo
    {
        [System.Xml.Serialization.XmlAttribute(AttributeName = "ID")]
        public string ID
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElementAttribute("ModuleGroup")]
        public ModuleGroup[] ModuleGroup
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 包含产品包的产品模式信息
    /// </summary>
    public  class ModuleGroup
    {
        [System.Xml.Serialization.XmlAttribute(AttributeName = "ID")]
        public string ID
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Name")]
        public string Name
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "ChtName")]
        public string ChtName
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "ConcurrentCount")]
        public int ConcurrentCount
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElementAttribute("Module")]
        public Module[] Module
        {
            get;
            set;
        }
    }


    #region Internal class
    /// <summary>
    /// 授权服务器服务类
    /// </summary>
    internal class LicenseService : ILicenseService
    {
        #region ILicenseService 成员
        public LicenseService(String url)
        {
            this.Url = url;
        }
        /// <summary>
        /// 向云授权平台申请modulekey
        /// </summary>
        /// <param name="programInfo"></param>
        public LicenseOperator AccreditTypekey(ProgramInfo programInfo)
        {
            LicenseOperator operatorInfo = new LicenseOperator();
            operatorInfo.Product = "E10";
            operatorInfo.Operate = "CreateCustomModuleTypeKeyMappingInfo";
            operatorInfo.ProgramInfo = programInfo;

            return this.CallWebService(operatorInfo);
        }

        public ModuleTypeKeyMappingInfo GetCustomModuleTypeKeyMappingInfo()
        {
            LicenseOperator operatorInfo = new LicenseOperator();
            operatorInfo.Product = "E10";
            operatorInfo.Operate = "GetCustomModuleTypeKeyMappingInfo";
            LicenseOperator returnOperatorInfo = this.CallWebService(operatorInfo);

            return returnOperatorInfo.ModuleTypeKeyMappingInfo;
        }

        public LicenseInfo GetLicenseInfo()
        {
            LicenseOperator operatorInfo = new LicenseOperator();
            operatorInfo.Product = "E10";
            operatorInfo.Operate = "GetLicenseInfo";

            LicenseOperator returnOperatorInfo = this.CallWebService(operatorInfo);

            return returnOperatorInfo.LicenseInfo;
        }
        #endregion

        #region Properties
        private String Url { get; set; }
        #endregion

        #region Private method
        /// <summary>
        /// 连接WebService
        /// </summary>
        /// <param name="request">相关操作</param>
        /// <returns></returns>
        private LicenseOperator CallWebService(LicenseOperator request)
        {
            string url = this.Url;
            if (String.IsNullOrEmpty(url)==true)
            {
                throw new ArgumentException("没有找到授权的websercice地址，请咨询相关人员。");
            }
            url += "LicenseOperator?wsdl";

            System.ServiceModel.BasicHttpBinding basicHttpBinding = new System.ServiceModel.BasicHttpBinding();
            basicHttpBinding.Name = "BasicHttpBinding_ILicenseOperatorService";
            basicHttpBinding.CloseTimeout = new System.TimeSpan(0, 1, 0);
            basicHttpBinding.OpenTimeout = new System.TimeSpan(0, 1, 0);
            basicHttpBinding.ReceiveTimeout = new System.TimeSpan(0, 1, 0);
            basicHttpBinding.SendTimeout = new System.TimeSpan(0, 1, 0);
            basicHttpBinding.AllowCookies = false;
            basicHttpBinding.BypassProxyOnLocal = false;
            basicHttpBinding.HostNameComparisonMode = System.ServiceModel.HostNameComparisonMode.StrongWildcard;
            basicHttpBinding.MaxBufferSize = 65536;
            basicHttpBinding.MaxBufferPoolSize = 524288;
            basicHttpBinding.MaxReceivedMessageSize = 65536;
            basicHttpBinding.MessageEncoding = System.ServiceModel.WSMessageEncoding.Text;
            basicHttpBinding.TextEncoding = System.Text.Encoding.UTF8;
            basicHttpBinding.TransferMode = System.ServiceModel.TransferMode.Buffered;
            basicHttpBinding.UseDefaultWebProxy = true;
            System.Xml.XmlDictionaryReaderQuotas xmlDictionaryReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas();
            xmlDictionaryReaderQuotas.MaxDepth = 32;
            xmlDictionaryReaderQuotas.MaxStringContentLength = int.MaxValue;
            xmlDictionaryReaderQuotas.MaxArrayLength = 16384;
            xmlDictionaryReaderQuotas.MaxBytesPerRead = 4096;
            xmlDictionaryReaderQuotas.MaxNameTableCharCount = 16384;
            basicHttpBinding.ReaderQuotas = xmlDictionaryReaderQuotas;
            basicHttpBinding.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.None;
            basicHttpBinding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.None;
            basicHttpBinding.Security.Transport.ProxyCredentialType = System.ServiceModel.HttpProxyCredentialType.None;
            basicHttpBinding.Security.Transport.Realm = "";
            basicHttpBinding.Security.Message.ClientCredentialType = System.ServiceModel.BasicHttpMessageCredentialType.UserName;
            basicHttpBinding.Security.Message.AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default;
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(LicenseOperator));
            System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress(url);

            LicenseOperatorServiceClient client = new LicenseOperatorServiceClient(basicHttpBinding, address);
            try
            {
                StringBuilder sb = new StringBuilder();
                System.IO.StringWriter writer = new System.IO.StringWriter(sb);
                serializer.Serialize(writer, request);
                writer.Close();

                string result = client.LicenseOperator(sb.ToString());
                System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.StringReader(result));
                reader.XmlResolver = null;
                reader.Read();
                LicenseOperator responseInfo = serializer.Deserialize(reader) as LicenseOperator;

                return responseInfo;
            }
            catch (Exception ex)
            {
                throw new Exception("连接授权中心失败，请联系相关人员", ex);
            }
            finally
            {
                if (client.State != CommunicationState.Closed)
                {
                    client.Close();
                }

            }
        }
        #endregion

    }
    #endregion
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LicenseOperatorServiceClient : System.ServiceModel.ClientBase<ILicenseOperatorService>, ILicenseOperatorService
    {

        public LicenseOperatorServiceClient()
        {
        }

        public LicenseOperatorServiceClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public LicenseOperatorServiceClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public LicenseOperatorServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public LicenseOperatorServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public string LicenseOperator(string text)
        {
            return base.Channel.LicenseOperator(text);
        }
    }
}
