// Stand-in for the Unity engine (UnityEngine): a download. file:// addresses are read from disk; there is no network.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class WWW : IWaiting
    {
        public string url { get; private set; }
        public string error { get; private set; }
        public string text { get; private set; }
        public bool isDone { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            // Done at once; Unity's download finishes over later frames.
            isDone = true;
            string path = url.StartsWith("file://") ? url.Substring(7) : null;
            if (path != null && File.Exists(path))
            {
                text = File.ReadAllText(path);
                assetBundle = new AssetBundle();
            }
            else
            {
                error = path != null ? "Couldn't open file " + path : "Could not resolve host: no network";
                text = "";
            }
        }

        /// <summary>
        /// The form is ignored; Unity posts its fields.
        /// </summary>
        public WWW(string url, WWWForm form) : this(url)
        {
        }

        public AssetBundle assetBundle { get; private set; }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields_ = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            fields_[fieldName] = value;
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            // The file name is dropped, unlike Unity.
            fields_[fieldName] = System.Convert.ToBase64String(contents);
        }

        public void AddField(string fieldName, int i)
        {
            fields_[fieldName] = i.ToString();
        }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset { get; internal set; }

        public Object[] LoadAll()
        {
            return mainAsset != null ? new[] { mainAsset } : new Object[0];
        }
    }
}
