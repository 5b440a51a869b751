/*
 * Exposes certificate lookup and text and file signing over WCF by delegating each request to a
 * fresh late-bound COM object. Each instance is released in a finally block, so none outlives its
 * request. Signing results have their first and last characters stripped, and the remainder is
 * deserialized as JSON into SignResult. Any exception during signing or parsing becomes an empty
 * sign with the exception message as error.
 */
using System.Net;
using System.ServiceModel;
using System;
using System.ServiceModel.Dispatcher;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.Web.Script.Serialization;
using System.ServiceModel.Activation;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace RestWCFServiceLibrary
{
    [ServiceBehavior]
    public class SignerService : ISignerSvc
    {
        private dynamic CreateSignerClass()
        {
            // CreateObject resolves the ProgID at run time, so no compile-time reference to the
            // COM library is needed.
            return Microsoft.VisualBasic.Interaction.CreateObject("WebClientSigner.Signer");
        }

        public SelectedCertNoResult GetCertNumber()
        {

           string result = ""; 
           // Created outside the try, so a creation failure reaches the caller rather than being
           // caught.
           dynamic SignerObject = CreateSignerClass();
           try
		   { 
                result = SignerObject.GetCertNumber();
		   }
		   finally
		   {
		     if (Marshal.IsComObject(SignerObject)) Marshal.ReleaseComObject(SignerObject);
		   }  
            return new SelectedCertNoResult(result);
        }

        public SignResult SignText(SignTextData data)
        {
            SignResult result = new SignResult();
            // Creation is outside the try here too, so the catch below covers only signing and
            // parsing.
            dynamic SignerObject = CreateSignerClass();
            try
            {
                dynamic SignedMessage = SignerObject.SignText(data.text, data.certNo);
                // A result shorter than two characters makes one of these Remove calls throw, and
                // the catch then reports it as an error.
                SignedMessage = SignedMessage.Remove(0, 1);
                SignedMessage = SignedMessage.Remove(SignedMessage.Length-1,1);

                JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                result = jsonSerializer.Deserialize<SignResult>(SignedMessage);

            }
             catch (Exception e) {
                 result.sign = "";
                 result.error = e.Message;    
            }
            finally
            {
                if (Marshal.IsComObject(SignerObject)) Marshal.ReleaseComObject(SignerObject);
            }  
            return result;
        }

        public SignResult SignFile(SignFileData data)
        {
            SignResult result = new SignResult();
            // GetTempFileName already creates the empty file, so the finally block always has
            // something to delete.
            string fileName = Path.GetTempFileName();
            dynamic SignerObject = CreateSignerClass();
            try {
                string url = data.url.StartsWith("http://") || data.url.StartsWith("https://") ? data.url : "http://" + data.url;
                url = url + "&secure=0";
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(new Uri(url), fileName);
                }
                dynamic SignedMessage = SignerObject.SignFile(fileName, data.certNo, 0);
                SignedMessage = SignedMessage.Remove(0, 1);
                SignedMessage = SignedMessage.Remove(SignedMessage.Length-1,1);
        
                JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                result = jsonSerializer.Deserialize<SignResult>(SignedMessage);
            }
           catch (Exception e) {
                result.sign = "";
                result.error = e.Message;    
            }
            finally
            {
                // Removes the downloaded copy whether signing succeeded or failed.
                File.Delete(fileName);    
                if (Marshal.IsComObject(SignerObject)) Marshal.ReleaseComObject(SignerObject);
            }
            return result;
        }
    }
}
