/*
 * Two steps of the update flow. One fetches a zip with WWW in a coroutine on IEnumeratorManager,
 * writes it to disk and retries on failure; the other extracts a zip on a background thread. Both
 * drive the AsyncLoad progress UI. The unzip thread never calls handlers directly but queues them
 * on UnityMainThreadDispatcher, so every callback runs on the main thread in entry order. The
 * download retry count is NetworkManager.Fault_Tolerance, shared by all downloads and reset by any
 * success.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

namespace AlroZa
{
    /// <summary>
    /// 压缩包下载（WWW，带进度与容错重试）与异步解压（SharpZipLib，后台线程，回调回到主线程）
    /// </summary>
    public static class ZipManager
    {
        /// <summary>
        /// Arguments for one download; the same object is reused on every retry.
        /// </summary>
        public class LoadZipAsyncData
        {
            public string url;
            public string savePath;
            public Action<float> onProgress;
            public Action onComplete;

            public LoadZipAsyncData(string url, string savePath, Action<float> onProgress, Action onComplete)
            {
                this.url = url;
                this.savePath = savePath;
                this.onProgress = onProgress;
                this.onComplete = onComplete;
            }
        }

        /// <summary>
        /// onEntry and onEntryName fire once per entry, directories included, in that order. All
        /// handlers may be null except onFinished, which is queued without a check.
        /// </summary>
        public class UnzipAsyncCallbackHandler
        {
            public Action onFinished;
            public Action onEntry;
            public Action<string> onEntryName;
            public Action<Exception> onError;

            public UnzipAsyncCallbackHandler(Action onFinished, Action onEntry, Action<string> onEntryName, Action<Exception> onError)
            {
                this.onFinished = onFinished;
                this.onEntry = onEntry;
                this.onEntryName = onEntryName;
                this.onError = onError;
            }
        }

        public class UnZipAsyncData
        {
            public string zipPath;
            public string outPath;
            /// <summary>
            /// Passed straight to ZipInputStream.Password.
            /// </summary>
            public string password;
            public UnzipAsyncCallbackHandler handler;

            public UnZipAsyncData(string zipPath, string outPath, string password, UnzipAsyncCallbackHandler handler)
            {
                this.zipPath = zipPath;
                this.outPath = outPath;
                this.password = password;
                this.handler = handler;
            }
        }

        /// <summary>
        /// 下载（或从 StreamingAssets 拷贝）压缩包到 savePath
        /// </summary>
        public static void LoadZipAsync(LoadZipAsyncData data, LoadingType type)
        {
            // Runs again on every retry, because retries come back through here.
            AsyncLoad.Instance.AsyncLoadStart(type);
            SingletonMonoBehaviour<IEnumeratorManager>.Instance.StartCoroutine(LoadZip(data, type));
        }

        static IEnumerator LoadZip(LoadZipAsyncData data, LoadingType type)
        {
            WWW www = new WWW(data.url);
            while (!www.isDone)
            {
                // Reports WWW progress once per frame while loading; 1 is sent only after success.
                data.onProgress?.Invoke(www.progress);
                yield return null;
            }
            if (string.IsNullOrEmpty(www.error))
            {
                NetworkManager.Fault_Tolerance = 0;
                data.onProgress?.Invoke(1f);
                // The file is written before onComplete, which is called without a null check.
                File.WriteAllBytes(data.savePath, www.bytes);
                data.onComplete();
                yield break;
            }
            // 下载失败：容错次数内重试，超过则提示错误并通知 Lua
            GameLog.LogError("Download failed: " + data.url + " " + www.error, "ZipManager");
            NetworkManager.Fault_Tolerance++;
            // Example: with MaxFault_Tolerance 3 and the counter at 0, failures 1 and 2 retry and
            // the third shows the error; a value of 1 or less gives no retry.
            if (NetworkManager.Fault_Tolerance < Constant.MaxFault_Tolerance)
            {
                // Retries at once, with no delay, in a fresh coroutine; this one then ends.
                LoadZipAsync(data, type);
            }
            else
            {
                AsyncLoad.Instance.Show(LoadingType.Type_Error, 0);
                // onComplete is never called on this path.
                NetworkManager.Instance.Fault_ToleranceErrorCallBack();
            }
        }

        /// <summary>
        /// 后台线程解压，count 为进度条总步数（每个条目一步）
        /// </summary>
        public static void UnzipFileAsync(UnZipAsyncData data, int count)
        {
            AsyncLoad.Instance.AsyncLoadStart(LoadingType.Type_Unzip, count);
            // Fetched here on the main thread; the worker only calls Enqueue.
            UnityMainThreadDispatcher dispatcher = UnityMainThreadDispatcher.Instance();
            UnzipAsyncCallbackHandler handler = data.handler;
            // A background thread, so it does not keep the process alive on quit.
            new Thread(() =>
            {
                try
                {
                    // Reads the archive as a stream, entry by entry, in stored order.
                    using (ZipInputStream zip = new ZipInputStream(File.OpenRead(data.zipPath)))
                    {
                        zip.Password = data.password;
                        ZipEntry entry;
                        while ((entry = zip.GetNextEntry()) != null)
                        {
                            // Entry names are combined as given, so a name with folder parts lands
                            // in subfolders of outPath.
                            string path = Path.Combine(data.outPath, entry.Name);
                            // Creates the folder itself for a directory entry, or the file's
                            // parent folder otherwise, before anything is written.
                            Directory.CreateDirectory(entry.IsDirectory ? path : Path.GetDirectoryName(path));
                            if (entry.IsFile)
                            {
                                using (FileStream file = File.Create(path))
                                {
                                    // Copies only the current entry's bytes, decrypted with the
                                    // password if one is set.
                                    zip.CopyTo(file);
                                }
                            }
                            // Copied to a local because entry moves on before the queued lambda
                            // runs on the main thread.
                            string name = entry.Name;
                            dispatcher.Enqueue(() =>
                            {
                                handler.onEntry?.Invoke();
                                handler.onEntryName?.Invoke(name);
                            });
                        }
                    }
                    // Queued after all entry callbacks, so onFinished always runs last.
                    dispatcher.Enqueue(handler.onFinished);
                }
                catch (Exception e)
                {
                    // A failure stops extraction midway. Entries already written stay on disk, and
                    // onFinished is not called.
                    dispatcher.Enqueue(() =>
                    {
                        GameLog.LogError("Unzip failed: " + data.zipPath + " " + e.Message, "ZipManager");
                        handler.onError?.Invoke(e);
                    });
                }
            }) { IsBackground = true }.Start();
        }
    }
}
