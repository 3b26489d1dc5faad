using System;
using System.IO;
using System.Net;

namespace VeltaRen
{
    /// <summary>
    /// Wraps one FTP download and one FTP upload at a time, each split into open, repeated read or
    /// write, and close calls, plus one-shot delete and list. Methods return negative codes instead
    /// of throwing.
    /// </summary>
    public class FtpClass
    {
        private FtpWebRequest m_DownloadRequest;
        private FtpWebResponse m_DownloadResponse;
        private Stream m_ResponseStream;

        private FtpWebRequest m_UploadRequest;
        private Stream m_RequestStream;

        /// <summary>
        /// Prefix joined by plain string concatenation with every relative url below, so it must
        /// carry the scheme, host and any needed trailing slash.
        /// </summary>
        private string m_FtpRoot;
        /// <summary>
        /// Default credentials are used unless UserName or Password are changed before an open.
        /// </summary>
        private string m_UserName = "root";
        private string m_Password = "root";

        /// <summary>
        /// Kept across calls: if either UserName or Password is empty, the credential built by an
        /// earlier call is reused rather than cleared.
        /// </summary>
        NetworkCredential m_Credential;


        public FtpClass()
        {

        }

        /// <summary>
        /// Opens the remote file for reading and keeps the response stream for Download. Returns 0
        /// on success, -67 for a malformed url, -77 for an FTP or network error and -87 for an I/O
        /// error.
        /// </summary>
        public short OpenDownload(string downloadUrl)
        {
            try
            {
                // Only the reference is dropped; any stream left open by an earlier download is
                // not closed here, so CloseDownload should come first.
                if (m_DownloadRequest != null)
                {
                    m_DownloadRequest = null;
                }

                string PathToFile = FtpRootURL + downloadUrl;

                //設定下載的檔案
                m_DownloadRequest = (FtpWebRequest)WebRequest.Create(PathToFile);
                // Both values must be non-empty to build a new credential; otherwise the last one
                // stored stays in use.
                if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password))
                {
                    m_Credential = new NetworkCredential(UserName, Password);
                }
                m_DownloadRequest.Credentials = m_Credential;

                //應答夾
                m_DownloadResponse = (FtpWebResponse)m_DownloadRequest.GetResponse();
                m_ResponseStream = m_DownloadResponse.GetResponseStream();

                return 0;

            }
            catch (UriFormatException Ex)
            {
                string err = Ex.Message;
                return -67;
            }
            catch (WebException Ex)
            {
                string err = Ex.Message;
                return -77;
            }
            catch (IOException Ex)
            {
                string err = Ex.Message;
                return -87;
            }
        }

        /// <summary>
        /// Closes the response stream and forgets the download objects; any exception maps to -7.
        /// Safe to call when nothing is open.
        /// </summary>
        public short CloseDownload()
        {
            try
            {
                if (m_ResponseStream != null)
                {
                    m_ResponseStream.Close();
                }

                m_ResponseStream = null;
                m_DownloadRequest = null;
                m_DownloadResponse = null;
                return 0;
            }
            catch (Exception Ex)
            {
                string err = Ex.Message;
                return -7;
            }
        }

        /// <summary>
        /// Returns the number of bytes read into buffer, 0 at end of file, or a negative error
        /// code. Callers must keep reading until 0, as one read may fill only part of the buffer.
        /// OpenDownload must have succeeded first.
        /// </summary>
        public int Download(byte[] buffer)
        {
            try
            {
                int rc = m_ResponseStream.Read(buffer, 0, buffer.Length);
                return rc;
            }
            catch (UriFormatException Ex)
            {
                string err = Ex.Message;
                return -67;
            }
            catch (WebException Ex)
            {
                string err = Ex.Message;
                return -77;
            }
            catch (IOException Ex)
            {
                string err = Ex.Message;
                return -87;
            }
        }

        /// <summary>
        /// Starts an upload and keeps the request stream for Upload. fileName is not used; the
        /// target comes only from uploadUrl.
        /// </summary>
        public short OpenUpload(string fileName, string uploadUrl)
        {
            try
            {
                string PathToFile = FtpRootURL + uploadUrl;

                m_UploadRequest = (FtpWebRequest)WebRequest.Create(PathToFile);
                if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password))
                {
                    m_Credential = new NetworkCredential(UserName, Password);
                }
                m_UploadRequest.Credentials = m_Credential;
                m_UploadRequest.Method = WebRequestMethods.Ftp.UploadFile;
                // Proxy is cleared here and in DeleteFile so the request goes straight to the
                // server.
                m_UploadRequest.Proxy = null;

                m_RequestStream = m_UploadRequest.GetRequestStream();

                return 0;

            }
            catch (UriFormatException Ex)
            {
                string err = Ex.Message;
                return -67;
            }
            catch (WebException Ex)
            {
                string err = Ex.Message;
                return -77;
            }
            catch (IOException Ex)
            {
                string err = Ex.Message;
                return -87;
            }

        }


        /// <summary>
        /// Deletes one remote file in a single request; same return codes as OpenDownload.
        /// </summary>
        public short DeleteFile(string deleteUrl)
        {
            try
            {
                string PathToFile = FtpRootURL + deleteUrl;

                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(PathToFile);
                if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password))
                {
                    m_Credential = new NetworkCredential(UserName, Password);
                }
                ftpRequest.Credentials = m_Credential;
                ftpRequest.Method = WebRequestMethods.Ftp.DeleteFile;
                ftpRequest.Proxy = null;
                FtpWebResponse Response = (FtpWebResponse)ftpRequest.GetResponse();
                Response.Close();

                return 0;

            }
            catch (UriFormatException Ex)
            {
                string err = Ex.Message;
                return -67;
            }
            catch (WebException Ex)
            {
                string err = Ex.Message;
                return -77;
            }
            catch (IOException Ex)
            {
                string err = Ex.Message;
                return -87;
            }

        }


        /// <summary>
        /// The stream must be closed before GetResponse so the server sees the end of the data and
        /// reports the transfer result. Errors in either step return -7.
        /// </summary>
        public short CloseUpload()
        {
            try
            {
                FtpWebResponse Response = null;
                m_RequestStream.Close();
                Response = (FtpWebResponse)m_UploadRequest.GetResponse();
                if (Response != null)
                {
                    Response.Close();
                }
                return 0;
            }
            catch (Exception Ex)
            {
                string err = Ex.Message;
                return -7;
            }
        }


        /// <summary>
        /// Writes the first NoBbytes bytes of SendBuffer to the open upload; OpenUpload must have
        /// succeeded first.
        /// </summary>
        public short Upload(byte[] SendBuffer, int NoBbytes)
        {
            try
            {
                m_RequestStream.Write(SendBuffer, 0, NoBbytes);
                return 0;
            }
            catch (UriFormatException Ex)
            {
                string err = Ex.Message;
                return -67;
            }
            catch (WebException Ex)
            {
                string err = Ex.Message;
                return -77;
            }
            catch (IOException Ex)
            {
                string err = Ex.Message;
                return -87;
            }

        }

        /// <summary>
        /// Returns the detailed directory listing one line per entry, or null when the listing is
        /// empty or a url or FTP error occurs.
        /// </summary>
        public string[] List(string listUrl)
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            StreamReader sr = null;
            string[] strList = null;
            try
            {
                string PathToFile = FtpRootURL + listUrl;

                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(PathToFile);
                if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password))
                {
                    m_Credential = new NetworkCredential(UserName, Password);
                }
                ftpRequest.Credentials = m_Credential;
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                FtpWebResponse Response = (FtpWebResponse)ftpRequest.GetResponse();

                sr = new StreamReader(Response.GetResponseStream());

                // ReadLine returns null at end of stream, so reading stops there.
                string entry;
                while ((entry = sr.ReadLine()) != null)
                {
                    list.Add(entry);
                }

                // An empty listing leaves strList null, so callers cannot tell an empty directory
                // from a failure.
                if (list.Count > 0)
                {
                    int i = 0;
                    strList = new string[list.Count];
                    foreach (string line in list)
                    {
                        strList[i++] = line;
                        if (i >= list.Count)
                        {
                            break;
                        }
                    }
                }
                return strList;
            }
            catch (UriFormatException Ex)
            {
                string err = Ex.Message;
                return null;
            }
            catch (WebException Ex)
            {
                string err = Ex.Message;
                return null;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }

        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                m_Password = value;
            }
        }

        public string UserName
        {
            get
            {
                return m_UserName;
            }

            set
            {
                m_UserName = value;
            }
        }
        public string FtpRootURL
        {
            get
            {
                return m_FtpRoot;
            }

            set
            {
                m_FtpRoot = value;
            }
        }
    }
}
