/*
 * Holds one user section of the configuration file, keeping every value as the raw string read
 * from or written to the file. The two Display properties translate between those stored codes and
 * the labels shown to a person, and equality and hashing cover all six fields.
 */
using System;

namespace nsoftware.InQB
{
    public class User
    {
        private string m_Name = "";
        private string m_Password = "";
        private string m_CompanyFile = "";
        private string m_AppName = "";
        private string m_ConnMode = "";
        private string m_AuthMode = "";

        public User(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        public string CompanyFile
        {
            get { return m_CompanyFile; }
            set { m_CompanyFile = value; }
        }

        public string AppName
        {
            get { return m_AppName; }
            set { m_AppName = value; }
        }

        public string ConnMode
        {
            get { return m_ConnMode; }
            set { m_ConnMode = value; }
        }

        public string AuthMode
        {
            get { return m_AuthMode; }
            set { m_AuthMode = value; }
        }

        /// <summary>
        /// An AuthMode of 1, ignoring surrounding spaces, reads as Windows and anything else reads
        /// as Normal. Setting Windows in any letter case stores 1, and any other label stores 0.
        /// </summary>
        public string DisplayAuthMode
        {
            get
            {
                if (!string.IsNullOrEmpty(AuthMode) && AuthMode.Trim().Equals("1"))
                    return "Windows";
                else
                    return "Normal";
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && value.Trim().ToLower().Equals("windows"))
                    AuthMode = "1";
                else
                    AuthMode = "0";
            }
        }

        /// <summary>
        /// Reads single and multi case-insensitively as Single-User and Multi-User, and anything
        /// else, including null or empty, as Dont Care. The setter maps the labels back, storing
        /// dontcare for an unknown or empty label; for example, " Multi-User " stores multi.
        /// </summary>
        public string DisplayConnMode
        {
            get
            {
                string mode = ConnMode;
                if (mode == null)
                    return "Dont Care";

                mode = mode.Trim().ToLower();
                if (mode.Equals("single"))
                    return "Single-User";
                else if (mode.Equals("multi"))
                    return "Multi-User";
                else
                    return "Dont Care";
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    ConnMode = "dontcare";
                else if (value.Trim().ToLower().Equals("single-user"))
                    ConnMode = "single";
                else if (value.Trim().ToLower().Equals("multi-user"))
                    ConnMode = "multi";
                else
                    ConnMode = "dontcare";
            }
        }

        /// <summary>
        /// Two users are equal only when all six strings match exactly, including letter case.
        /// </summary>
        public override bool Equals(object obj)
        {
            User other = obj as User;
            if (other == null)
                return false;

            return other.Name.Equals(Name)
                && other.Password.Equals(Password)
                && other.CompanyFile.Equals(CompanyFile)
                && other.AppName.Equals(AppName)
                && other.ConnMode.Equals(ConnMode)
                && other.AuthMode.Equals(AuthMode);
        }

        /// <summary>
        /// XOR of the six field hashes, so users that are equal under Equals hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode() ^ Password.GetHashCode() ^ CompanyFile.GetHashCode()
                ^ AppName.GetHashCode() ^ ConnMode.GetHashCode() ^ AuthMode.GetHashCode();
        }
    }
}
