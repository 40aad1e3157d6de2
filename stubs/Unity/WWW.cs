// Stand-in for Unity's WWW and WWWForm (UnityEngine): real HTTP through HttpClient (the proxy setting applies); a file path reads the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW
    {
        static readonly HttpClient mClient = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task<byte[]> mTask;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            if (url.StartsWith("file://")) url = new Uri(url).LocalPath;
            if (!url.Contains("://")) { string path = url; mTask = Task.Run(() => File.ReadAllBytes(path)); return; }
            mTask = form == null ? mClient.GetByteArrayAsync(url) : Post(url, form);
        }

        static async Task<byte[]> Post(string url, WWWForm form)
        {
            using HttpResponseMessage response = await mClient.PostAsync(url, new FormUrlEncodedContent(form.mFields));
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsByteArrayAsync();
        }

        public bool isDone { get { return mTask.IsCompleted; } }
        public string error { get { return !mTask.IsCompleted ? null : mTask.IsFaulted ? mTask.Exception.GetBaseException().Message : null; } }
        public byte[] bytes { get { return mTask.IsCompletedSuccessfully ? mTask.Result : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>A texture of the image's size, read from the PNG header.</summary>
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                if (b.Length < 24) return new Texture2D(8, 8);
                // Unlike Unity, which decodes the downloaded image into the texture's pixels, this
                // stub only reads the width and height from bytes 16 to 23 of the PNG header.
                return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            }
        }
    }
}
