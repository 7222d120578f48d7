/*
 * Signs and verifies XML files with an enveloped XML signature. The RSA key lives in the key
 * container named by the caller, created on first use, so a file verifies only with the key that
 * signed it. Verify is false for a missing, unsigned or changed file.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace testcynotix1
{
    public static class SigningXml
    {
        private static RSACryptoServiceProvider GetKey(string keyName)
        {
            CspParameters Parameters = new CspParameters();
            Parameters.KeyContainerName = keyName;
            return new RSACryptoServiceProvider(Parameters);
        }

        public static bool SignXmlFile(string path, string keyName)
        {
            try
            {
                XmlDocument Doc = new XmlDocument();
                Doc.PreserveWhitespace = true;
                Doc.Load(path);

                SignedXml Signed = new SignedXml(Doc);
                Signed.SigningKey = GetKey(keyName);
                Reference Ref = new Reference("");
                Ref.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                Signed.AddReference(Ref);
                Signed.ComputeSignature();

                Doc.DocumentElement.AppendChild(Doc.ImportNode(Signed.GetXml(), true));
                Doc.Save(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool VerifyXmlFile(string path, string keyName)
        {
            try
            {
                XmlDocument Doc = new XmlDocument();
                Doc.PreserveWhitespace = true;
                Doc.Load(path);

                XmlNodeList Nodes = Doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
                if (Nodes.Count != 1)
                    return false;
                SignedXml Signed = new SignedXml(Doc);
                Signed.LoadXml((XmlElement)Nodes[0]);
                return Signed.CheckSignature(GetKey(keyName));
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
