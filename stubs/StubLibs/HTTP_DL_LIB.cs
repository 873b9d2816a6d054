// Stand-in for the outside HTTP download library (namespace HTTP_LIB), which is not in the
// repository. Written from its callers (MainWindow.CrosshairAndAppUpdate.cs, MainWindow.UpdateCheck.cs).
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading;

namespace HTTP_LIB
{
    public class HTTP_DL_LIB
    {
        public delegate void DLProgressChange(DL_Status_str DL_Str);
        public delegate void DLCompleted(DL_Status_str DL_Str);

        // The callers switch on the raw numbers 0, 1, 3 and 4.
        public enum DownloadStatus
        {
            StatusDownloadError = 0,
            StatusDownloadComplete = 1,
            StatusDownloading = 2,
            StatusDownloadTimeout = 3,      // no answer from the server
            StatusDownloadTimeout_1 = 4     // the transfer stalled part way
        }

        public struct DL_Status_str
        {
            public int DL_Status;
            public long TotalBytesToReceive;    // on completion: the bytes written to the file
        }

        private const int TimeoutMs = 15000;
        private readonly DLProgressChange progress;
        private readonly DLCompleted completed;

        public HTTP_DL_LIB(DLProgressChange progress, DLCompleted completed)
        {
            this.progress = progress;
            this.completed = completed;
        }

        // The setting dl_Server in the program's config file (src/App.config).
        public string Get_DL_Server_Addr()
        {
            string addr = ConfigurationManager.AppSettings["dl_Server"] ?? "";
            return addr.EndsWith("/") ? addr : addr + "/";
        }

        // Downloads in the background; the delegates run on the caller's thread when it has a
        // SynchronizationContext (a WPF thread), otherwise on the download thread.
        public void Get_File_By_HTTP_Request(string url, string localPath)
        {
            SynchronizationContext ctx = SynchronizationContext.Current;
            ThreadPool.QueueUserWorkItem(_ => Download(url, localPath, ctx));
        }

        private void Download(string url, string localPath, SynchronizationContext ctx)
        {
            DL_Status_str st = new DL_Status_str();
            bool reading = false;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Timeout = TimeoutMs;
                req.ReadWriteTimeout = TimeoutMs;
                using (WebResponse resp = req.GetResponse())
                using (Stream src = resp.GetResponseStream())
                using (FileStream dst = File.Create(localPath))
                {
                    st.DL_Status = (int)DownloadStatus.StatusDownloading;
                    st.TotalBytesToReceive = resp.ContentLength;
                    reading = true;
                    byte[] buf = new byte[8192];
                    int n;
                    while ((n = src.Read(buf, 0, buf.Length)) > 0)
                    {
                        dst.Write(buf, 0, n);
                        Report(ctx, s => progress(s), st);
                    }
                    st.TotalBytesToReceive = dst.Length;
                }
                st.DL_Status = (int)DownloadStatus.StatusDownloadComplete;
            }
            catch (Exception ex)
            {
                bool timeout = ex is WebException we && we.Status == WebExceptionStatus.Timeout;
                if (reading && (timeout || ex is IOException))
                    st.DL_Status = (int)DownloadStatus.StatusDownloadTimeout_1;
                else if (timeout)
                    st.DL_Status = (int)DownloadStatus.StatusDownloadTimeout;
                else
                    st.DL_Status = (int)DownloadStatus.StatusDownloadError;
            }
            Report(ctx, s => completed(s), st);
        }

        private static void Report(SynchronizationContext ctx, Action<DL_Status_str> call, DL_Status_str st)
        {
            if (ctx != null)
                ctx.Post(_ => call(st), null);
            else
                call(st);
        }
    }
}
