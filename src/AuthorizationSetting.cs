/*
 * Holds the dealer authorisation as a process-wide singleton, backed by a signed XML file under
 * the common application data folder. LoadSetting reads the file only after
 * SigningXml.VerifyXmlFile passes. It deserializes the file into a temporary object, copies the
 * public fields into the singleton, and falls back to defaults when the file cannot be opened or
 * parsed. StoreSetting stamps the program version, serializes the public fields, then signs the
 * written file; any error there is swallowed.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.IO;
using System.Xml.Serialization;

namespace testcynotix1
{
    public class AuthorizationSetting
    {
        // file to store settings in
        private const string FileName = "qdwxdac32.xml";       // obfuscated
        /// <summary>
        /// The same name is passed to SignXmlFile and VerifyXmlFile.
        /// </summary>
        private const string XmlKey       = "XML_DSIG_RSA_KEY_CYNOTIX_AUTHORISATION_V100" ;
 
        /* attributes */
        public string Version;                       // authorisation data file format version
        public string CompanyName;                   // registered user name of an authorised company
        public string DealerId;                      // unique user name, ex. E-mail address of a company
        public string RegistrationDate;              // registration date of company authorisation in format dd-MMM-yyyy, ex. 19-FEB-2010
        public string ValidationCode;                // validation code for confirmation of a registration
        public int    UserLevel;                     // 0 = read only, 1 = user level, 2 = dealer level

        [XmlIgnore]
        private static volatile AuthorizationSetting instance = null;

        private static object syncRoot = new Object();

        /// <summary>
        /// Full path of the file, built once in the constructor. Because it is private,
        /// XmlSerializer leaves it out of the file.
        /// </summary>
        private string FileNameAndPath;

        /// <summary>
        /// constructor
        /// </summary>
        private AuthorizationSetting()
        {
            // Builds the path under the machine-wide common application data folder plus a fixed
            // subfolder, and creates the folder on first use. If that throws, the path is left
            // empty.
            FileNameAndPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            FileNameAndPath = Path.Combine(FileNameAndPath,@"Zalrelio\PcGina\Cynotix");
            // only try to create FilePath when it does not already exist
            try
            {
                if (!(Directory.Exists(FileNameAndPath)) )
                    Directory.CreateDirectory(FileNameAndPath);

                FileNameAndPath = Path.Combine(FileNameAndPath, FileName);  
            }
            catch
            {
                FileNameAndPath = "";
            }
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from creating two instances.
        /// volatile makes the finished reference visible to other threads.
        /// </summary>
        public static AuthorizationSetting Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new AuthorizationSetting();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// set default settings
        /// </summary>
        private void SetDefault()
        {
            // Defaults fall back to the lowest UserLevel and placeholder names; the version comes
            // from the running program.
            Version = FormAbout.GetNameAndVersionString();
            CompanyName = "unknown";
            DealerId = "unknown";
            ValidationCode = "unknown";
            UserLevel = 0;
        }

        /// <summary>
        /// load the authorisation settings from a signed xml file
        /// </summary>
        public void LoadSetting()
        {
            FileStream MyFile = null;

            // If verification fails, the method returns at once and the current field values stay
            // as they were. Defaults apply only when opening or parsing fails afterwards.
            if (!SigningXml.VerifyXmlFile(FileNameAndPath, XmlKey))
                return;

            try
            {
                MyFile = File.Open(FileNameAndPath, FileMode.Open);
            }
            catch (Exception)
            {
                SetDefault();
                return;
            }
            XmlSerializer Reader = new XmlSerializer(typeof(AuthorizationSetting));
            try
            {
                AuthorizationSetting MyAuthorizationSetting = new AuthorizationSetting();
                // Deserialize returns a separate object. Copying its fields into this keeps the
                // singleton reference that other code already holds.
                MyAuthorizationSetting = (AuthorizationSetting)Reader.Deserialize(MyFile);
                Version = MyAuthorizationSetting.Version;
                CompanyName = MyAuthorizationSetting.CompanyName;
                DealerId = MyAuthorizationSetting.DealerId;
                RegistrationDate = MyAuthorizationSetting.RegistrationDate;
                ValidationCode = MyAuthorizationSetting.ValidationCode;
                UserLevel = MyAuthorizationSetting.UserLevel;
            }
            catch(Exception)
            {
                SetDefault();
            }
            // The stream is closed on both the success path and the default path.
            if(MyFile != null)
                MyFile.Close();
        }

        /// <summary>
        /// store the authorisation settings to a signed xml file
        /// </summary>
        public void StoreSetting()
        {
            FileStream MyFile = null;

            // get version of current program
            Version = FormAbout.GetNameAndVersionString();
            try
            {
                // FileMode.Create overwrites an existing file, so the previous signed content is
                // replaced before the new signature is added.
                MyFile = File.Open(FileNameAndPath, FileMode.Create);
                XmlSerializer Writer = new XmlSerializer(typeof(AuthorizationSetting));
                Writer.Serialize(MyFile, this);
                MyFile.Close();  // make sure we close now, so we can open the file again for signig
                // A signing failure is turned into an exception only to reach the catch below;
                // callers are never told whether storing succeeded.
                if (!SigningXml.SignXmlFile(FileNameAndPath, XmlKey))
                {
                    throw (new FileNotFoundException());
                }
            }
            catch (Exception)
            {
                // ignore
            }
            // Calling Close on a stream already closed above has no effect; this call covers a
            // failure between opening the file and the first Close.
            if(MyFile != null)
                MyFile.Close();
        }
    }
}
