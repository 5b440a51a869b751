/*
 * Declares the WCF data contracts and two REST service contracts, bound to HTTP verbs and routes
 * by WebInvoke attributes. ISignerSvc takes a certificate number plus either text or a URL in a
 * JSON body and answers with a SignResult holding a sign or error string. Its GetCertNumber
 * operation returns a SelectedCertNoResult. IAlbumSvc returns a CompositeType by id as XML or
 * JSON, depending on the route, and also accepts one in a JSON POST.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using System.Web.Script.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace RestWCFServiceLibrary
{
    /// <summary>
    /// Body of a SignFile request. DataMember takes the member name, so the JSON keys are exactly
    /// the lowercase url and certNo.
    /// </summary>
    [DataContract]
    public class SignFileData
    {
        string _url;
        string _certNo;

        [DataMember]
        public string url
        {
            get { return _url; }
            set { _url = value; }
        }

        [DataMember]
        public string certNo
        {
            get { return _certNo; }
            set { _certNo = value; }
        }
    }

    [DataContract]
    public class SignTextData
    {
        string _text;
        string _certNo;

        [DataMember]
        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        [DataMember]
        public string certNo
        {
            get { return _certNo; }
            set { _certNo = value; }
        }
    }

    /// <summary>
    /// Carries both sign and error, and the caller inspects whichever one is set.
    /// </summary>
    [DataContract]
    public class SignResult
    {
        string _sign;
        string _error;

        [DataMember]
        public string sign
        {
            get { return _sign; }
            set { _sign = value; }
        }

        [DataMember]
        public string error
        {
            get { return _error; }
            set { _error = value; }
        }

    }
	
    [ServiceContract]
    public interface IAlbumSvc
    {
        /// <summary>
        /// XMLData and JSONData differ only in route prefix and response format. UriTemplate binds
        /// {id} to the parameter by name, so renaming the parameter breaks the route.
        /// </summary>
        [WebInvoke(Method="GET",
            ResponseFormat=WebMessageFormat.Xml,
            UriTemplate = "xml/{id}")]
        [OperationContract]
        CompositeType XMLData(string id);

        [OperationContract]
        [WebInvoke(Method = "GET",
            ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "json/{id}")]
        CompositeType JSONData(string id);

        /// <summary>
        /// The JSON request body is deserialized into a CompositeType, and the result is returned
        /// as JSON.
        /// </summary>
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json,
        UriTemplate = "test")]
        [OperationContract]
        CompositeType test(CompositeType data);
    }

    [ServiceContract]
    public interface ISignerSvc
    {
        /// <summary>
        /// Takes no input, and the certificate number comes back as JSON.
        /// </summary>
        [WebInvoke(Method = "GET",
            ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "GetCertNumber")]
        [OperationContract]
        SelectedCertNoResult GetCertNumber();

        /// <summary>
        /// BodyStyle is left at its default, Bare, so the posted JSON is the SignTextData object
        /// itself rather than one wrapped under a parameter name.
        /// </summary>
        [WebInvoke(Method = "POST",
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            UriTemplate = "SignText")]
        [OperationContract]
        SignResult SignText(SignTextData data);

        [WebInvoke(Method = "POST",
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            UriTemplate = "SignFile")]
        [OperationContract]
        SignResult SignFile(SignFileData data);
    }

    [DataContract]
    public class SelectedCertNoResult
    {
        string _certNo;

        /// <summary>
        /// No parameterless constructor exists, but DataContractSerializer creates instances
        /// without calling constructors, so deserialization still works.
        /// </summary>
        public SelectedCertNoResult(string certNo)
        {
            _certNo = certNo;
        }

        [DataMember]
        public string certNo
        {
            get { return _certNo; }
            set { _certNo = value; }
        }
    }

    /// <summary>
    /// BoolValue and StringValue are the names used on the wire in both XML and JSON.
    /// </summary>
    [DataContract]
    public class CompositeType
    {
        bool _boolValue;
        string _stringValue;

        [DataMember]
        public bool BoolValue
        {
            get { return _boolValue; }
            set { _boolValue = value; }
        }

        [DataMember]
        public string StringValue
        {
            get { return _stringValue; }
            set { _stringValue = value; }
        }
    }

}
