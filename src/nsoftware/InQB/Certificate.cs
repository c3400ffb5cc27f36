using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace nsoftware.InQB
{
    /// <summary>
    /// A certificate in its store: type 0 the user's store, 1 the machine's store, 2 a PFX file.
    /// The certificate is read from the store, so a wrong password or an unknown subject throws.
    /// </summary>
    public class Certificate
    {
        private int m_StoreType;
        private byte[] m_Store;
        private string m_StorePassword;
        private string m_Subject;

        public Certificate(int storeType, byte[] store, string password, string subject)
        {
            m_StoreType = storeType;
            m_Store = store;
            m_StorePassword = password;
            m_Subject = subject;

            bool found = false;
            foreach (X509Certificate2 cert in ReadStore(storeType, store, password))
                found = found || cert.Subject.Equals(subject);
            if (!found)
                throw new Exception("Certificate '" + subject + "' not found in the store.");
        }

        /// <summary>
        /// The certificates of a store: a store name for types 0 and 1, a file path for type 2.
        /// </summary>
        public static X509Certificate2Collection ReadStore(int storeType, byte[] store, string password)
        {
            string name = CertUtils.BytesToString(store);
            if (storeType == 2)
            {
                X509Certificate2Collection certs = new X509Certificate2Collection();
                certs.Import(name, password, X509KeyStorageFlags.Exportable);
                return certs;
            }

            X509Store certStore = new X509Store(name, storeType == 1 ? StoreLocation.LocalMachine : StoreLocation.CurrentUser);
            certStore.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
            try
            {
                return certStore.Certificates;
            }
            finally
            {
                certStore.Close();
            }
        }

        public int GetStoreType()
        {
            return m_StoreType;
        }

        public byte[] GetStore()
        {
            return m_Store;
        }

        public string GetStorePassword()
        {
            return m_StorePassword;
        }

        public string GetSubject()
        {
            return m_Subject;
        }
    }

    public static class CertUtils
    {
        /// <summary>
        /// Store bytes back to the text they were made from (ASCII, as the panel encodes them).
        /// </summary>
        public static string BytesToString(byte[] bytes)
        {
            return Encoding.ASCII.GetString(bytes);
        }
    }
}
